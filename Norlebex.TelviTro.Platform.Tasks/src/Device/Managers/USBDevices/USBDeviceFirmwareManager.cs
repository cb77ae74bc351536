/*
 * Chooses, looks up and installs firmware for a USB-connected device, using the firmware exception
 * list XML that Database supplies and the firmware folders it extracts. The listing methods filter
 * that XML by device type, status, version comparison, product name and hardware version. The
 * lookup methods map a device type, or the alias_fw an entry gives it, to a folder
 * FIRMWARES/FW<type>/FW<type>-<version> and to a file name from one of two static tables.
 * InstallFirmwareOnTransmitter then runs these steps in order: capture, bootloader reboot, flash,
 * erase, reboot, restore and Bluetooth update. It shares the image, the DFU image and the progress
 * state through instance fields that the progress callbacks also update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Norlebex.TelviTro.Platform.Device.Devices;
using Norlebex.TelviTro.Platform.Device.Devices.ARM9;
using Norlebex.TelviTro.Platform.Device.Devices.Helios;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;

using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device.Managers;


namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.USBDevices
{
	/// <summary>
	/// This class makes the link between the USBDevice and the DeviceType plugin DLL for firmware management.
	/// </summary>
	public class USBDeviceFirmwareManager : USBDeviceBaseManager
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="internalID"></param>
		public USBDeviceFirmwareManager(uint internalID) : base(internalID) { }

		//CONSTANTS
		private const string MyCurrentChannelItemName = "currentChannel";
		/// <summary>
		/// Format template for per-channel item names; string.Format with 5 gives "channel_5".
		/// </summary>
		private const string MyChannelTemplateItemName = "channel_{0}";
		/// <summary>
		/// Address passed to ReadData to fetch the product name: 0x08 shifted left by 8 is 0x0800,
		/// plus 0x00 gives 0x0800 (2048). The name read there is compared with
		/// product_name_in_firmware in the exception list.
		/// </summary>
		private const ushort IndexOfProductName = (0x08 << 8) + 0x00; // fitting software + start address of product name

		/// <summary>
		/// Image chosen by InstallFirmwareOnTransmitter: the ini file for ARM9 devices or the
		/// .helios file for Helios devices. GetNumberOfProgressStatesForHeliosFWUpdate reads it as
		/// well, so it must be set before that call.
		/// </summary>
		private FileInfo firmwareImage;
		/// <summary>
		/// Image of the last dfuWrite task in the ini file. It is null when the ini has no such
		/// task or the device is Helios, and UpdateBluetoothFirmware then fails if the Bluetooth
		/// version differs.
		/// </summary>
		private FileInfo DFUImage;
		/// <summary>
		/// VersionName of that dfuWrite task, compared as text with the device's Bluetooth version
		/// written in major.minor.sub form.
		/// </summary>
		private string DFUVersion;
		/// <summary>
		/// Caller's progress callback for the current install; it may be null, so every use checks
		/// it first.
		/// </summary>
		private Globals.Globals.InstallFirmwareProgressCallback callBackProcedure;
		/// <summary>
		/// Last message forwarded by DownloadFirmwareProgressCallback, used to suppress repeated
		/// reports.
		/// </summary>
		private string progressMessage;
		/// <summary>
		/// Current percentage; it is set both by the install steps and by
		/// DownloadFirmwareProgressCallback, so it holds the most recent value from either source.
		/// </summary>
		private uint progressPct;

		/// <summary>
		/// Maps the device's run-mode type to the file name inside its firmware folder. Several
		/// types share one file; for example, SaturnSc, SaturnScPeg and SaturnScPegV2 all use
		/// SaturnScPeg_release.ini. The .ini names are ARM9 task lists and the .helios names are
		/// Helios images. A type absent here makes GetIniFilePath and GetHeliosFilePath return
		/// null.
		/// </summary>
		private static readonly IDictionary<ElrotoDeviceType, string> DeviceFirmwareMapping = new Dictionary<ElrotoDeviceType, string>()
		{
			{ ElrotoDeviceType.DynSoundField, "DynSoundFieldSc_release.ini" },
			{ ElrotoDeviceType.BootloaderARM9SF, "DynSoundFieldSc_release.ini" },
			{ ElrotoDeviceType.UranusSc, "UranusSc_release.ini" },
			{ ElrotoDeviceType.UranusScV2, "UranusSc_release.ini" },
			{ ElrotoDeviceType.SaturnSc, "SaturnScPeg_release.ini" },
			{ ElrotoDeviceType.SaturnScPeg, "SaturnScPeg_release.ini" },
			{ ElrotoDeviceType.DynSLink, "DynSLinkSc_release.ini" },
			{ ElrotoDeviceType.AudioDongle, "AudioDongleSc_release.ini" },
			{ ElrotoDeviceType.Dmx, "DmxSc_release.ini" },
			{ ElrotoDeviceType.SaturnScPegV2, "SaturnScPeg_release.ini" },
			{ ElrotoDeviceType.NanoMercury, "nano_mercury_firmware.helios" },
			{ ElrotoDeviceType.EasyMercury, "easy_mercury_firmware.helios" },
			{ ElrotoDeviceType.EasyMercuryWim, "easy_mercury_wim_firmware.helios" },
			{ ElrotoDeviceType.Sem, "sem_firmware.helios" },
			{ ElrotoDeviceType.TitaniaMicrophone, "titania_microphone_firmware.helios" },
			{ ElrotoDeviceType.TitaniaPassaround, "titania_passaround_firmware.helios" },
			{ ElrotoDeviceType.TitaniaHub, "titania_hub_firmware.helios" },
			{ ElrotoDeviceType.StudioTx, "studio_tx_firmware.helios" },
			{ ElrotoDeviceType.Percy, "percy_firmware.helios" },
			{ ElrotoDeviceType.Calais, "calais_firmware.helios" },
			{ ElrotoDeviceType.CalaisDolby, "calaisDolby_firmware.helios" },
			{ ElrotoDeviceType.Bond007, "bond007_firmware.helios" },
			{ ElrotoDeviceType.Repeater, "repeater_firmware.helios" },
			{ ElrotoDeviceType.ChiangMai, "chiangmai_firmware.helios" },
			{ ElrotoDeviceType.ChiangMaiWim, "chiangmai_wim_firmware.helios" },
			{ ElrotoDeviceType.Ingvar, "ingvar_firmware.helios" },
			{ ElrotoDeviceType.TitaniaMicrophoneV3, "titania_microphone_firmware.helios" },
			{ ElrotoDeviceType.TitaniaMicrophoneV2, "titania_microphone_firmware.helios" },
			{ ElrotoDeviceType.E2Mic, "e2mic_firmware.helios" },
			{ ElrotoDeviceType.IngvarWim, "ingvar_wim_firmware.helios" },
			{ ElrotoDeviceType.MozartWlc, "mozart_wlc_firmware.helios" },
			{ ElrotoDeviceType.SlimDesignCharger, "slim_design_charger_firmware.helios" },
			{ ElrotoDeviceType.CasablancaCharger, "casablanca_charger_firmware.helios" },
			{ ElrotoDeviceType.Anik, "anik_release.helios" },
			{ ElrotoDeviceType.MachuPicchu, "machu_picchu_firmware.helios" },
			{ ElrotoDeviceType.MachuPicchuV2, "machu_picchu_firmware.helios" },
			{ ElrotoDeviceType.MachuPicchuDocking, "machu_picchu_docking_firmware.helios" },
			{ ElrotoDeviceType.Digimaster2, "digimaster2_firmware.helios" },
			{ ElrotoDeviceType.Digimaster2V2, "digimaster2_firmware.helios" },
			{ ElrotoDeviceType.Calais3, "calais3_firmware.helios" }
		};

		/// <summary>
		/// Same file names, keyed by the numeric device type or alias, for bootloader mode, where
		/// the type comes from protected data or GetVersion. Keys below 1040 name .ini files and
		/// keys from 1040 up name .helios files.
		/// </summary>
		private static readonly IDictionary<ushort, string> DeviceTypeFirmwareMapping = new Dictionary<ushort, string>()
		{
			{ 69, "SaturnScPeg_release.ini" },
			{ 71, "SaturnScPeg_release.ini" },
			{ 79, "SaturnScPeg_release.ini" },
			{ 63, "DynSoundFieldSc_release.ini" },
			{ 76, "DynSoundFieldSc_release.ini" },
			{ 74, "UranusSc_release.ini" },
			{ 77, "AudioDongleSc_release.ini" },
			{ 78, "DmxSc_release.ini" },
			{ 44, "SaturnScPeg_release.ini" },
			{ 53, "UranusSc_release.ini" },
			{ 1040, "nano_mercury_firmware.helios" },
			{ 1041, "easy_mercury_firmware.helios" },
			{ 1058, "titania_microphone_firmware.helios" },
			{ 1059, "titania_passaround_firmware.helios" },
			{ 1060, "titania_hub_firmware.helios" },
			{ 1061, "sem_firmware.helios" },
			{ 1064, "percy_firmware.helios" },
			{ 1065, "studio_tx_firmware.helios" },
			{ 1067, "calais_firmware.helios" },
			{ 1071, "chiangmai_firmware.helios" },
			{ 1072, "bond007_firmware.helios" },
			{ 1073, "repeater_firmware.helios" },
			{ 1079, "e2mic_firmware.helios" },
			{ 1080, "ingvar_firmware.helios" },
			{ 1082, "calaisDolby_firmware.helios" },
			{ 1083, "easy_mercury_wim_firmware.helios" },
			{ 1084, "chiangmai_wim_firmware.helios" },
			{ 1086, "ingvar_wim_firmware.helios" },
			{ 1087, "machu_picchu_firmware.helios" },
			{ 1088, "mozart_wlc_firmware.helios" },
			{ 1089, "anik_release.helios" },
			{ 1095, "machu_picchu_docking_firmware.helios" },
			{ 1097, "digimaster2_firmware.helios" },
			{ 1099, "calais3_firmware.helios" }
		};

		private static readonly string[] ChannelNamesH = new string[] { "H01", "H02", "H03", "H04", "H05", "H06", "H07", "H08", "H09", "H10", "H11", "H12", "H13", "H14", "H15", "H16", "H17", "H18", "H19", "H20", "H27", "H30", "H33", "H42", "H44", "H45", "H46", "H57", "H59", "H67", "H77", "H78", "H79" };
		private static readonly string[] ChannelNamesN = new string[] { "N01", "N02", "N04", "N05", "N08", "N09", "N12", "N13", "N16", "N17", "N18", "N52", "N55", "N57", "N60", "N61", "N62", "N64", "N65", "N68", "N69", "N72", "N73", "N76", "N77", "N79", "N80" };

		/// <summary>
		/// This method returns the list of firmwares (<i>String</i>) supported by the plugin.
		/// <code language="C#">
		/// // Sample code demonstrates about getting firmware lists
		/// string [] fwLists = myDevice.GetFirmwaresSupportedForDMUpgrade();
		/// </code>
		/// <code language="VB.NET">
		/// ' Sample code demonstrates about getting firmware lists
		/// dim fwLists() as String
		/// fwLists = myDevice.GetFirmwaresSupportedForDMUpgrade();
		/// </code>
		/// </summary>
		/// <returns>(<b>Type:</b> <i>String[]</i>)<br/>
		/// the list of firmwares matching plugin constraints if no corruption has occurred
		/// </returns>
		public string[] GetFirmwaresSupportedForDMUpgrade()
		{
			// Any failure ends in the catch and returns null. That includes an entry lacking
			// device_type, fw_version or status, a device_type that isn't a number, or an
			// exception list that can't be read.
			try
			{
				// Only run-mode WAPLink devices have the AccessoryInfo.DeviceType this filter
				// needs; any other device returns null.
				IWAPlinkBaseClass myWapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
				if (myWapLinkDevice == null)
				{
					return null;
				}
				else
				{
					// The XDocument is fully loaded from the stream before the query runs, and the
					// query is counted and enumerated inside the using block.
					using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
					{
						XDocument docXMLFile = XDocument.Load(exceptionStream);

						// Keeps the valid entries of the device's own type for which
						// CompareVersionWith returns a positive value.
						// GetFirmwaresSupportedForDMDowngrade takes the <= 0 side, so the two
						// lists together cover every valid entry of the type.
						var q = from c in docXMLFile.Root.Elements()
								where (Convert.ToUInt16(c.Element("device_type").Value) == myWapLinkDevice.AccessoryInfo.DeviceType) && (CompareVersionWith(c.Element("fw_version").Value) > 0)
								&& string.Equals(c.Element("status").Value, "valid")
								select c;

						// No match gives null rather than an empty array, so callers must check
						// for null.
						if (q.Count() == 0)
						{
							return null;
						}
						else
						{
							IList<string> lstFirmwares = new List<string>();
							foreach (var item in q)
							{
								// Versions come back in document order; duplicate fw_version
								// entries give duplicate strings.
								lstFirmwares.Add(item.Element("fw_version").Value);
							}
							return lstFirmwares.ToArray();
						}
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// This methods returns the list of all supported firmware by the core DLL for a hearing aids.
		/// <code language="C#">
		/// // Sample code demonstrates about getting firmware lists
		/// string [] fwLists = myDevice.GetFirmwaresSupportedForDMDowngrade();
		/// </code>
		/// <code language="VB.NET">
		/// ' Sample code demonstrates about getting firmware lists
		/// dim fwLists() as String
		/// fwLists = myDevice.GetFirmwaresSupportedForDMDowngrade();
		/// </code>
		/// </summary>
		/// <returns><b>Type: </b>String[]<br/>
		/// filtered list of all supported firmwares by core DLL for a specific hearing aids if no corruption has occurred
		/// </returns>
		public string[] GetFirmwaresSupportedForDMDowngrade()
		{
			try
			{
				// As with the upgrade list, a device that isn't a run-mode WAPLink device returns
				// null.
				IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
				if (wapLinkDevice == null)
				{
					return null;
				}
				else
				{
					using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
					{
						XDocument docXMLFile = XDocument.Load(exceptionStream);

						// Same filter as the upgrade list but with CompareVersionWith <= 0, so an
						// entry for which CompareVersionWith returns 0 appears here and not in the
						// upgrade list.
						var q = from c in docXMLFile.Root.Elements()
								where (Convert.ToUInt16(c.Element("device_type").Value) == wapLinkDevice.AccessoryInfo.DeviceType) && (CompareVersionWith(c.Element("fw_version").Value) <= 0)
								&& string.Equals(c.Element("status").Value, "valid")
								select c;

						// An empty result is reported as null, matching the upgrade list.
						if (q.Count() == 0)
						{
							return null;
						}
						else
						{
							IList<string> lstFirmwares = new List<string>();
							foreach (var item in q)
							{
								lstFirmwares.Add(item.Element("fw_version").Value);
							}
							return lstFirmwares.ToArray();
						}
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Builds the list behind GetFirmwaresSupported and
		/// GetCallingApplicationObsolescenceStatus. It first picks the candidate entries q
		/// according to the device's mode, then sets bObsolete from their versions, then keeps the
		/// entries whose hardware limits fit the device. Every early exit returns null.
		/// </summary>
		private string[] GetFirmwaresSupported(ref bool bObsolete) //EDGB-1775
		{
			// Reset first, so every early null return reports not obsolete, whatever value the
			// caller passed in.
			bObsolete = false;
			try
			{
				IWAPlinkBaseClass wapLinkDevice;
				IEnumerable<XElement> q;
				IEnumerable<XElement> r2;
				IEnumerable<XElement> r1;
				IEnumerable<XElement> r;

				// Collects the fw_version values admitted by the hardware filter at the end.
				IList<string> strings = new List<string>();
				wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
				IConfigurationClass ccDevice = CurrentDevice as IConfigurationClass;
				// Raw hardware version as a decimal string. It stays empty in bootloader modes
				// unless the device is an ARM9BootloaderDevice, and an empty value lets no entry
				// with hw_upto_version or hw_version through.
				string hwVersionToHex = "";
				bool bFound;
				bool bFwUpToHWVersion;
				bool bHwUpToVersionMatched;
				if (wapLinkDevice == null)
				{
					// True only when the device implements IBootloaderBaseClass; the is test
					// rejects the null the as cast gives otherwise.
					if (CurrentDevice as IBootloaderBaseClass is IBootloaderBaseClass)
					{
						if (CurrentDevice is ARM9BootloaderDevice)
						{
							hwVersionToHex = GetRawHardwareVersionNumberInARM9BLMode();
							GetFormattedHardwareVersionNumberInARM9BLMode();
						}
						IBootloaderBaseClass bootloaderDevice = CurrentDevice as IBootloaderBaseClass;
						if (bootloaderDevice != null)
						{
							ElrotoDeviceType myBlType = bootloaderDevice.Type;
							// Bootloader types without a handled branch return null. The three
							// handled branches only set q and then break to the shared
							// obsolescence and hardware steps.
							switch (myBlType)
							{
								case ElrotoDeviceType.BootloaderARM7: //freedis sc, nida, etc
									return null;
								case ElrotoDeviceType.BootloaderARM9v1:  //sphere, sx
									return null;
								case ElrotoDeviceType.BootloaderARM9SF: //soundfield xt
									// In this mode the accessory type comes from the protected
									// data read from the bootloader; null data ends with null.
									SoundfieldProtectedData genDataSoundField = (CurrentDevice as SoundfieldBootloaderDevice).ReadProtectedData();
									if (genDataSoundField == null)
									{
										return null;
									}
									else
									{
										// q is a deferred query over an XDocument already loaded
										// in memory, so it stays usable after the using block
										// disposes the stream.
										using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
										{
											XDocument docXMLFile = XDocument.Load(exceptionStream);
											q = from c in docXMLFile.Root.Elements()
												where (Convert.ToUInt16(c.Element("device_type").Value) == genDataSoundField.AccessoryType) && (string.Equals(c.Element("status").Value, "valid"))
												select c;

											if (q.Count() == 0)
											{
												return null;
											}
										}
										break;
									}

								case ElrotoDeviceType.BootloaderARM9: //cassia and onwards
									// Same as the previous branch, with the accessory type cast
									// from the ARM9 protected area.
									protectedArea.ProtectedArea genData = (CurrentDevice as ARM9BootloaderDevice).ReadProtectedData();
									if (genData == null)
									{
										return null;
									}
									else
									{
										using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
										{
											XDocument docXMLFile = XDocument.Load(exceptionStream);
											q = from c in docXMLFile.Root.Elements()
												where (Convert.ToUInt16(c.Element("device_type").Value) == (ushort)genData.accessory_type) && (string.Equals(c.Element("status").Value, "valid"))
												select c;

											if (q.Count() == 0)
											{
												return null;
											}
										}
										break;
									}

								case ElrotoDeviceType.BootloaderHelios: //helios
									// In the Helios branch, the entries of the device type are
									// split by multiple_product_variants_exist into r ("yes") and
									// r1 ("no"), and that split decides how q is built.
									HeliosBootloaderDevice heliosBootloaderDevice = CurrentDevice as HeliosBootloaderDevice;
									if (heliosBootloaderDevice != null)
									{
										using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
										{
											XDocument docXMLFile = XDocument.Load(exceptionStream);
											// The source Root.Elements() is evaluated when the
											// query is built, so r and r1 stay bound to the
											// documents loaded here even after docXMLFile is
											// reassigned.
											r = from query in docXMLFile.Root.Elements()
												where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType) && (string.Equals(query.Element("multiple_product_variants_exist").Value, "yes"))
												select query;

											// XDocument.Load reads the stream to its end;
											// rewinding to 0 before each reload lets the same
											// stream be parsed again.
											if (exceptionStream.Position > 0)
											{
												exceptionStream.Position = 0;
											}
											docXMLFile = XDocument.Load(exceptionStream);
											r1 = from query1 in docXMLFile.Root.Elements()
												 where (Convert.ToUInt16(query1.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType) && (string.Equals(query1.Element("multiple_product_variants_exist").Value, "no"))
												 select query1;

											if (exceptionStream.Position > 0)
											{
												exceptionStream.Position = 0;
											}
											docXMLFile = XDocument.Load(exceptionStream);


											string sMaxValidFW = string.Empty;

											// When both kinds of entry exist, only the single
											// version chosen among the variants sharing one
											// firmware is offered.
											if ((r1.Count() > 0) && (r.Count() > 0))
											{
												// Selects entries flagged yes for both
												// same_fw_for_all_variants_exist and
												// multiple_product_variants_exist; status isn't
												// checked in this path.
												r2 = from query in docXMLFile.Root.Elements()
													 where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType)
													 && (string.Equals(query.Element("same_fw_for_all_variants_exist").Value, "yes"))
													 && (string.Equals(query.Element("multiple_product_variants_exist").Value, "yes"))
													 select query;

												if (r2.Count() == 0)
												{
													return null;
												}

												// sMaxValidFW starts empty and is passed through
												// CompareTwoFWVersions with each fw_version in turn.
												// q then keeps only the entries whose fw_version
												// equals the result.
												foreach (var item in r2)
												{
													foreach (var item1 in item.Elements("fw_version"))
													{
														sMaxValidFW = CompareTwoFWVersions(sMaxValidFW, item1.Value); //<=0
													}
												}
												if (exceptionStream.Position > 0)
												{
													exceptionStream.Position = 0;
												}
												docXMLFile = XDocument.Load(exceptionStream);
												q = from query in docXMLFile.Root.Elements()
													where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType)
													&& (string.Equals(query.Element("same_fw_for_all_variants_exist").Value, "yes"))
													&& (string.Equals(query.Element("multiple_product_variants_exist").Value, "yes"))
													&& (string.Equals(query.Element("fw_version").Value, sMaxValidFW))
													select query;

												if (q.Count() == 0)
												{
													return null;
												}

												// All entries left in q share one version; the
												// cleanup removes all but one of them from the
												// loaded document, so that version is offered once.
												CleanupFWOfferingWithDistinctFWVersions(ref q);
											}
											else
											{
												// When only no-variant entries exist, every valid
												// one of them is offered.
												if (r1.Count() > 0)
												{
													q = from query in docXMLFile.Root.Elements()
														where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType)
														&& (string.Equals(query.Element("status").Value, "valid"))
														&& (string.Equals(query.Element("multiple_product_variants_exist").Value, "no"))
														select query;

													if (q.Count() == 0)
													{
														return null;
													}
												}
												else
												{
													// When there are no no-variant entries, the same
													// selection as the first branch is made from a
													// freshly loaded document.
													if (exceptionStream.Position > 0)
													{
														exceptionStream.Position = 0;
													}
													docXMLFile = XDocument.Load(exceptionStream);

													r2 = from query in docXMLFile.Root.Elements()
														 where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType)
														 && (string.Equals(query.Element("same_fw_for_all_variants_exist").Value, "yes"))
														 && (string.Equals(query.Element("multiple_product_variants_exist").Value, "yes"))
														 select query;

													if (r2.Count() == 0)
													{
														return null;
													}

													foreach (var item in r2)
													{
														foreach (var item1 in item.Elements("fw_version"))
														{
															sMaxValidFW = CompareTwoFWVersions(sMaxValidFW, item1.Value); //<=0
														}
													}
													if (exceptionStream.Position > 0)
													{
														exceptionStream.Position = 0;
													}
													docXMLFile = XDocument.Load(exceptionStream);

													q = from query in docXMLFile.Root.Elements()
														where (Convert.ToUInt16(query.Element("device_type").Value) == (ushort)heliosBootloaderDevice.DeviceType)
														&& (string.Equals(query.Element("same_fw_for_all_variants_exist").Value, "yes"))
														&& (string.Equals(query.Element("multiple_product_variants_exist").Value, "yes"))
														&& (string.Equals(query.Element("fw_version").Value, sMaxValidFW))
														select query;

													if (q.Count() == 0)
													{
														return null;
													}

													CleanupFWOfferingWithDistinctFWVersions(ref q);
												}
											}
										}
										break;


									}
									else
									{
										return null;
									}
								default:
									return null;
							}
						}
						else
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
				else
				{
					// In run mode, the raw hardware version is read for the hardware filter below.
					hwVersionToHex = GetRawHardwareVersionNumber();
					GetFormattedHardwareVersionNumber();

					//if Mercury device or newer
					if (wapLinkDevice.AccessoryInfo.DeviceType >= 1040)
					{
						//Fetching product name from device and match in database to fetch valid firmwares accordingly
						ConfigItem prodName = ccDevice.ReadData(IndexOfProductName);
						// An empty product name ends with null, since no entry could be matched on
						// it.
						if (prodName.Length == 0)
						{
							return null;
						}

						using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
						{
							XDocument docXMLFile = XDocument.Load(exceptionStream);

							// Entries must also carry a product_name_in_firmware that Equals the
							// name read at 0x0800.
							q = from query in docXMLFile.Root.Elements()
								where
								(Convert.ToUInt16(query.Element("device_type").Value) == wapLinkDevice.AccessoryInfo.DeviceType)
								&& (string.Equals(query.Element("status").Value, "valid"))
								&& Equals(query.Element("product_name_in_firmware").Value, prodName.Value)
								select query;

							if (q.Count() == 0)
							{
								return null;
							}
						}
					}
					else
					{
						//Trying to fetch all the firmwares matching device type and valid status
						using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
						{
							XDocument docXMLFile = XDocument.Load(exceptionStream);
							// Types below 1040 are matched by type and valid status only.
							q = from query in docXMLFile.Root.Elements()
								where (Convert.ToUInt16(query.Element("device_type").Value) == wapLinkDevice.AccessoryInfo.DeviceType)
								&& (string.Equals(query.Element("status").Value, "valid"))
								select query;

							if (q.Count() == 0)
							{
								return null;
							}
						}
					}
				}

				try
				{
					// bObsolete starts true and is cleared as soon as any fw_version gives
					// CompareVersionWith >= 0. It therefore ends true only when every candidate
					// version returns a negative value. For example, results -1 and -2 give true,
					// while results -1 and 0 stop at the 0 with false.
					bObsolete = true;
					foreach (var item in q)
					{
						foreach (var item1 in item.Elements("fw_version"))
						{
							int iResult = CompareVersionWith(item1.Value);
							bObsolete = (iResult < 0);
							if (bObsolete == false)
							{
								break;
							}
						}
						if (bObsolete == false)
						{
							break;
						}
					}
				}
				catch
				{
					// A comparison failure reports not obsolete.
					bObsolete = false;
				}

				// For each entry, any hw_upto_version at or above the device's hardware version
				// admits it; failing that, an hw_version equal to it does. An entry with neither
				// element is admitted unconditionally.
				bFound = false;
				bHwUpToVersionMatched = false;
				bFwUpToHWVersion = false;
				foreach (var item1 in q)
				{
					// Both flags are reset per entry, so one entry's match never admits the next.
					bFwUpToHWVersion = false;
					bHwUpToVersionMatched = false;
					foreach (var item2 in item1.Elements("hw_upto_version"))
					{
						bFwUpToHWVersion = true;
						// A value without a dot or with non-numeric parts throws on the split or
						// the conversion, and that element is skipped.
						try
						{
							char[] charArray = new char[] { '.' };
							string[] splittedHWVersion = item2.Value.Split(charArray);

							// A version "a.b" becomes a*256+b; for example, "1.2" gives 258. The
							// device's raw version is parsed as a decimal integer, so a raw "258"
							// passes a limit of "1.2" and "259" doesn't.
							int hwUpToVersion = Convert.ToInt32(splittedHWVersion[0]) * 256 + Convert.ToInt32(splittedHWVersion[1]);
							if ((hwVersionToHex.Length > 0) && (Convert.ToInt32(hwVersionToHex) <= hwUpToVersion))
							{
								// Each fitting element adds the version again, so an entry with
								// two fitting hw_upto_version elements is listed twice.
								strings.Add(item1.Element("fw_version").Value);
								bFound = true;
								bHwUpToVersionMatched = true;
							}
						}
						catch { }
					}

					// hw_version is consulted only when no upper limit matched, and it requires
					// exact equality.
					if (!bHwUpToVersionMatched)
					{
						foreach (var item2 in item1.Elements("hw_version"))
						{
							bFwUpToHWVersion = true;
							try
							{
								char[] charArray = new char[] { '.' };
								string[] splittedHWVersion = item2.Value.Split(charArray);

								int hwVersion = Convert.ToInt32(splittedHWVersion[0]) * 256 + Convert.ToInt32(splittedHWVersion[1]);
								if ((hwVersionToHex.Length > 0) && (Convert.ToInt32(hwVersionToHex) == hwVersion))
								{
									strings.Add(item1.Element("fw_version").Value);
									bFound = true;
									bHwUpToVersionMatched = true;
								}
							}
							catch { }
						}
					}

					// Entries carrying neither hardware element don't depend on hardware and are
					// always offered.
					if (!bFwUpToHWVersion)
					{
						strings.Add(item1.Element("fw_version").Value);
						bFound = true;
					}
				}
				// If no entry is admitted, the result is null, never an empty array.
				if (bFound)
				{
					return strings.ToArray();
				}
				else
				{
					return null;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// This methods returns the list of all supported firmware by the core DLL for a hearing aids.
		/// </summary>
		/// <returns><b>Type: </b>String[]<br/>
		/// filtered list of all supported firmwares by core DLL for a specific hearing aids if no corruption has occurred
		/// </returns>
		public string[] GetFirmwaresSupported()
		{
			// The initial true is overwritten by the callee, which resets the flag first; only the
			// list is returned.
			bool devObsolete = true;
			return this.GetFirmwaresSupported(ref devObsolete);
		}
		/// <summary>
		/// method to verify whether calling application is upto date w.r.t. the supported current firmware of the connected device
		/// </summary>
		/// <returns><code>TRUE</code> if calling application is obsolete w.r.t. the device's firmware</returns>
		public bool GetCallingApplicationObsolescenceStatus()
		{
			// The list is discarded and only the flag from the obsolescence step is returned; it
			// stays false on any early null path.
			bool devObsolete = false;
			this.GetFirmwaresSupported(ref devObsolete);
			return devObsolete;
		}
		/// <summary>
		/// Get the title of result of firmware upload before each firmware update.
		/// </summary>
		/// <param name="fwVersion">Firmware version as a string, ex "2.0.8695"</param>
		/// <param name="accessoryType">Target accessory type</param>
		/// <returns>Information obtained from lookup table</returns>
		public string GetFirmwareInformationTitle(string fwVersion, ushort accessoryType)
		{
			// Reads the titleInfo child of the entry matching the accessory type and the exact
			// version string.
			return this.GetFirmwareInformation(fwVersion, "titleInfo", accessoryType);

		}
		/// <summary>
		/// Get the text of result of firmware upload before each firmware update.
		/// </summary>
		/// <param name="fwVersion">Firmware version as a string, ex "2.0.8695"</param>
		/// <param name="accessoryType">Target accessory type</param>
		/// <returns>Information obtained from lookup table</returns>
		public string GetFirmwareInformationText(string fwVersion, ushort accessoryType)
		{
			// Same lookup for the textInfo child; null when the entry or the tag is missing.
			return this.GetFirmwareInformation(fwVersion, "textInfo", accessoryType);

		}
		/// <summary>
		/// Get the helios DLL generation
		/// </summary>
		/// <param name="fwVersion">Firmware version as a string, ex "2.0.8695"</param>
		/// <param name="accessoryType">Target accessory type</param>
		/// <returns>Information obtained from lookup table</returns>
		public uint GetFirmwareInformationDLLGeneration(string fwVersion, ushort accessoryType)
		{
			// A missing entry or tag gives null and an empty tag gives an empty string; both yield
			// 0. A non-numeric value makes Convert.ToUInt32 throw to the caller, since this
			// conversion isn't inside a try.
			string heliosHeloerGeneration = GetFirmwareInformation(fwVersion, "heliosHelper_generation", accessoryType);
			if (heliosHeloerGeneration != null)
			{
				if (heliosHeloerGeneration.Length > 0)
				{
					return Convert.ToUInt32(heliosHeloerGeneration);
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Get the database version
		/// </summary>
		/// <param name="fwVersion">Firmware version as a string, ex "2.0.8695"</param>
		/// <param name="accessoryType">Target accessory type</param>
		/// <returns>Information obtained from lookup table</returns>
		public uint GetFirmwareInformationDatabaseVersion(string fwVersion, ushort accessoryType)
		{
			// Same rule for database_version: null or empty gives 0, and a non-numeric value
			// throws to the caller.
			string databaseVersion = GetFirmwareInformation(fwVersion, "database_version", accessoryType);
			if (databaseVersion != null && databaseVersion.Length > 0)
			{
				return Convert.ToUInt32(databaseVersion);
			}
			return 0;
		}
		/// <summary>
		/// Shared lookup: the first entry, in document order, whose device_type equals
		/// accessoryType and whose fw_version equals fwVersion character for character supplies the
		/// text of its sTag child. No entry, no such child, or any exception gives null.
		/// </summary>
		private string GetFirmwareInformation(string fwVersion, string sTag, ushort accessoryType)
		{
			try
			{
				using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
				{
					XDocument docXMLFile = XDocument.Load(exceptionStream);

					var q = from query in docXMLFile.Root.Elements()
							where (Convert.ToUInt16(query.Element("device_type").Value) == accessoryType)
							&& (string.Equals(query.Element("fw_version").Value, fwVersion))
							select query;

					if (q != null)
					{
						if (q.Count() == 0)
						{
							return null;
						}
					}
					else
					{
						return null;
					}

					// Each First() re-runs the deferred query over the loaded document and yields
					// the same first entry.
					if (q.First() != null)
					{
						if (q.First().Element(sTag) == null)
						{
							return null;
						}

						if (q.First().Element(sTag).Value == null)
						{
							return null;
						}

						return q.First().Element(sTag).Value;
					}
					else
					{
						return null;
					}

				}
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Method to get the validation status of the firmware image within the database.
		/// </summary>
		/// <returns>
		/// <i>String</i> containing validity status, else <code>NULL</code> on error situation.
		/// </returns>
		public string GetFirmwareStatus()
		{
			// Only run-mode WAPLink devices are looked up; other devices return null before the
			// file is opened.
			IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
			if (wapLinkDevice == null)
			{
				return null;
			}

			try
			{
				using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
				{
					XDocument docXMLFile = XDocument.Load(exceptionStream);

					// Matches the entry for which CompareVersionWith returns 0, whatever its
					// status.
					var q = from query in docXMLFile.Root.Elements()
							where (Convert.ToUInt16(query.Element("device_type").Value) == wapLinkDevice.AccessoryInfo.DeviceType)
							&& (CompareVersionWith(query.Element("fw_version").Value) == 0)
							select query;

					if (q.Count() == 0)
					{
						// Distinguishes an absent entry ("not listed") from a read failure (null).
						return "not listed";
					}
					else
					{
						return q.First().Element("status").Value;
					}
				}
			}
			catch (Exception)
			{
				return null;
			}

		}
		/// <summary>
		/// Installs the firmware version on the USB device: finds its image in the database, captures
		/// the device data, reboots into the bootloader, flashes the image, erases the logs and the
		/// database parameters, reboots, restores the data and the displayed serial number, then
		/// updates the Bluetooth firmware the ini file names. Helios devices get their .helios image
		/// through the Helios bootloader, which keeps their data. Progress goes to callBack.
		/// </summary>
		/// <param name="targetedFW">Target firmware version ex: "2.0.8795"</param>
		/// <param name="dllGeneration">Helios helper DLL generation of the target firmware</param>
		/// <param name="callBack">Progress callback</param>
		public void InstallFirmwareOnTransmitter(string targetedFW, uint dllGeneration, Globals.Globals.InstallFirmwareProgressCallback callBack)
		{
			// Progress runs over five steps, each worth 20 percent: step n gives n*100/5, so step
			// 2 gives 40.
			const int totalProgressSteps = 5;
			int progressStep = 0;
			// The shared fields are reset for each install, so DownloadFirmwareProgressCallback
			// and the Helios helper start from this call's state.
			callBackProcedure = callBack;
			progressPct = 0;
			progressMessage = null;

			if (string.IsNullOrEmpty(targetedFW))
				throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceCannotBeProgrammed_USB_IndicatedFirmwareIsEmpty);
			if (CurrentDevice == null)
				throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceCannotBeProgrammed_USB_NoMoreValidDeviceDetected);

			// bootloaderMode decides whether data can be captured and whether the first reboot is
			// needed. helios selects the .helios path and the Helios download instead of the ini
			// path.
			bool bootloaderMode = CurrentDevice is IBootloaderBaseClass;
			bool helios = CurrentDevice is IHeliosFirmwareInfoClass || CurrentDevice is IHeliosFirmwareClass;
			if (!bootloaderMode && !(CurrentDevice is IWAPlinkBaseClass))
				throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceCannotBeProgrammed_USB_UnsupportedProduct);

			// Image lookup: the ini file and the images it lists (ARM9) or the .helios file
			string imagePath = helios ? GetHeliosFilePath(targetedFW) : GetIniFilePath(targetedFW);
			// A null path (no mapping entry, or no extracted folder) and a path whose file isn't
			// in the folder end in the same failure.
			if ((imagePath == null) || !File.Exists(imagePath))
				throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwarePreparationError_USB_CouldntFindAValidFirmwareImageMatchingFwAndRomInDatabase);
			firmwareImage = new FileInfo(imagePath);
			DFUImage = null;
			DFUVersion = null;
			if (!helios)
			{
				// Only flashWrite and dfuWrite tasks name images. Each must exist under the task's
				// DirName and carry a matching embedded CRC; otherwise the install stops before
				// touching the device.
				foreach (IniFileTask task in new IniFileTaskCollection(firmwareImage))
				{
					if (task.TypeName != "flashWrite" && task.TypeName != "dfuWrite")
						continue;
					FileInfo imageFileInfo = new FileInfo(task.DirName + Path.DirectorySeparatorChar + task.FileName);
					if (!imageFileInfo.Exists || !CheckCRCEmbedded(imageFileInfo))
						throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwarePreparationError_USB_CouldntFindAValidFirmwareImageMatchingFwAndRomInDatabase);
					if (task.TypeName == "dfuWrite")
					{
						// If the ini lists several dfuWrite tasks, the last one wins.
						DFUImage = imageFileInfo;
						DFUVersion = task.VersionName;
					}
				}
			}

			// Capture the data the flash erases (a device already in bootloader mode has none to give)
			byte[] capturedData = null;
			// Stays empty for a device already in bootloader mode. That skips the serial number
			// restore and hands an empty serial number to the Helios download.
			string displayedSerialNumber = string.Empty;
			if (!bootloaderMode)
			{
				// Read while the device is still in run mode, before any reboot.
				displayedSerialNumber = GetDisplayedSerialNumber();
				if (!helios)
				{
					// A null capture aborts before the reboot, leaving the device as it was.
					capturedData = CaptureDatabase(progressPct, progressStep, totalProgressSteps, callBackProcedure);
					if (capturedData == null)
						throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwarePreparationError_USB_CouldntCaptureDataPriorToFWUpgrade);
				}
			}
			// End of step 1: 1*100/5 gives 20 percent.
			progressStep++;
			progressPct = (uint)(progressStep * 100) / totalProgressSteps;

			// Reboot into the bootloader
			uint numberOfHeliosProgressStates = helios ? GetNumberOfProgressStatesForHeliosFWUpdate(dllGeneration, ref progressStep, totalProgressSteps, bootloaderMode) : 0;
			// The Helios state count is read just before this, from the device in its current
			// mode, and that call may itself advance progressStep while waiting for the device. A
			// device already in bootloader mode skips this reboot, but progressStep still
			// advances.
			if (!bootloaderMode)
			{
				try
				{
					// A RebootDeviceException is rethrown as InstallFirmwareException with the
					// pre-upgrade reboot failure code.
					RebootDevice(RebootType.Bootloader, progressPct, progressStep, totalProgressSteps, callBackProcedure);
				}
				catch (RebootDeviceException)
				{
					throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwarePreparationError_USB_CouldntRebootDeviceInBootloaderModePriorToFWUpgrade);
				}
			}
			progressStep++;
			progressPct = (uint)(progressStep * 100) / totalProgressSteps;

			// Flash the image
			bool flashed;
			// Silent mode is switched on for the flash and switched off in finally, so it is
			// restored even when a download throws.
			USBDeviceMonitor.GetInstance().SilentMode(true);
			try
			{
				if (helios)
				{
					// After the reboot the device is reached through CurrentDeviceInBLMode; if it
					// lacks the expected firmware interface, the install fails as not being in
					// bootloader mode.
					IHeliosFirmwareClass heliosBootloader = CurrentDeviceInBLMode as IHeliosFirmwareClass;
					if (heliosBootloader == null)
						throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceCannotBeProgrammed_USB_DeviceIsNotInBootloaderModeAsExpected);
					// The Helios download receives the displayed serial number and the state
					// count, and advances progressPct and progressStep by ref.
					// DownloadFirmwareProgressCallback forwards its messages.
					flashed = heliosBootloader.DownloadFirmware(firmwareImage, dllGeneration, displayedSerialNumber, DownloadFirmwareProgressCallback,
						ref progressPct, ref progressStep, totalProgressSteps, numberOfHeliosProgressStates);
				}
				else
				{
					IFirmwareClass bootloader = CurrentDeviceInBLMode as IFirmwareClass;
					if (bootloader == null)
						throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceCannotBeProgrammed_USB_DeviceIsNotInBootloaderModeAsExpected);
					flashed = bootloader.DownloadFirmware(firmwareImage, DownloadFirmwareProgressCallback, ref progressPct, ref progressStep, totalProgressSteps);
				}
			}
			finally
			{
				USBDeviceMonitor.GetInstance().SilentMode(false);
			}
			// A false result stops here, before any erase.
			if (!flashed)
				throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareProgrammingError_USB_FirmwareFlashUpgradeFailed);

			// Erase the logs and the database parameters the old firmware left (ARM9)
			if (!helios)
			{
				// ARM9 installs erase both the error log and the database areas after flashing;
				// each failure stops the install with its own code.
				if (!EraseMemoryArea("error log", MemoryAreaType.Errorlog))
					throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareProgrammingError_USB_CantEraseLogsFromFlash);
				if (!EraseMemoryArea("database", MemoryAreaType.Database))
					throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareProgrammingError_USB_CantEraseDatabaseParamsFromFlash);
			}
			// The downloads move progressStep on their own; the flash ends step 3 of 5
			progressStep = 3;
			// Step 3 gives 3*100/5 = 60 percent.
			progressPct = (uint)(progressStep * 100) / totalProgressSteps;

			// Reboot into the new firmware
			try
			{
				// Run-mode reboot; the restore, the serial number write and the Bluetooth check
				// that follow act on the device in this mode.
				RebootDevice(RebootType.WAPLINK, progressPct, progressStep, totalProgressSteps, callBackProcedure);
			}
			catch (RebootDeviceException)
			{
				throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareProgrammingError_USB_CantRebootDeviceAfterAllFlashEraseWriteSteps);
			}
			// Step 4 gives 80 percent.
			progressStep++;
			progressPct = (uint)(progressStep * 100) / totalProgressSteps;

			// Restore the captured data and the displayed serial number
			if (capturedData != null)
			{
				// Only a run-mode ARM9 install has captured data, so only that path restores the
				// database and rewrites the displayed serial number.
				try
				{
					RestoreDatabase(capturedData, progressPct, progressStep, totalProgressSteps, callBackProcedure);
				}
				catch (RestoreDataException)
				{
					throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareRestoreError_USB_CouldntRestoreDataAfterFirmwareFlash);
				}
				// A non-empty serial number is written back and followed by a plain reboot; a
				// failure of either aborts with its own code.
				if (displayedSerialNumber.Length > 0)
				{
					if (!SetDisplayedSerialNumber(displayedSerialNumber))
						throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareRestoreError_USB_CouldntRestoreDisplayedSerialNumberAfterFirmwareFlash);
					try
					{
						RebootDevice(RebootType.WAPLINK);
					}
					catch (RebootDeviceException)
					{
						throw new InstallFirmwareException(InstallFirmwareException.Failure.FirmwareProgrammingError_USB_CantPerformOptionalRebootToMakeSureSerialNumberIsStored);
					}
				}
			}

			// Bluetooth firmware named in the ini file
			if (!UpdateBluetoothFirmware())
				throw new InstallFirmwareException(InstallFirmwareException.Failure.AuxiliaryFirmwareError);

			// Completion is reported as 100 percent with a fixed message, whatever progressPct the
			// callbacks last set.
			progressStep = totalProgressSteps;
			progressPct = 100;
			if (callBackProcedure != null)
				callBackProcedure(progressPct, "Firmware installed");
		}

		/// <summary>
		/// Returns true when there is nothing to do: no DFU interface, no Bluetooth support, or the
		/// device already at DFUVersion. It returns false when an update is needed but no dfuWrite
		/// image was found, which is always the case for Helios installs because DFUImage is only
		/// set from ini tasks.
		/// </summary>
		private bool UpdateBluetoothFirmware()
		{
			IBluetoothDfuClass myDfuDevice = CurrentDevice as IBluetoothDfuClass;
			if (myDfuDevice == null)
				return true;

			if (!myDfuDevice.SupportBT())
				return true;

			//Check if already at the good version
			uint currentVersion = myDfuDevice.ReadBTFirmwareVersion();
			// The version is packed as major*65536 + minor*256 + sub; for example, 66051 splits
			// into 1, 2 and 3, giving "1.2.3".
			uint major = currentVersion / 65536;
			uint minor = (currentVersion - (major * 65536)) / 256;
			uint sub = currentVersion - (major * 65536) - (minor * 256);
			string leVersion = major + "." + minor + "." + sub;

			// This is plain string equality: "1.2.3" and "01.2.3" differ, so the ini VersionName
			// must use the same undecorated form.
			if (leVersion == DFUVersion)
				return true;

			//Do the update
			if (DFUImage == null)
			{
				return false;
			}

			// The Bluetooth download runs with the monitor in silent mode, as the main flash does.
			USBDeviceMonitor.GetInstance().SilentMode(true);
			bool bRetVal = myDfuDevice.DownloadBTFirmware(DFUImage, DownloadFirmwareProgressCallback);
			USBDeviceMonitor.GetInstance().SilentMode(false);

			return bRetVal;
		}

		/// <summary>
		/// Returns the number of progress states the Helios helper reads from firmwareImage. It
		/// uses the run-mode info interface or the bootloader firmware interface, according to
		/// bDeviceIsInBootloaderMode. If the device doesn't yet implement that interface, it waits
		/// for it and advances progressStep by one.
		/// </summary>
		private uint GetNumberOfProgressStatesForHeliosFWUpdate(uint dllGeneration, ref int progressStep, int totalProgressSteps, bool bDeviceIsInBootloaderMode)
		{
			if (!bDeviceIsInBootloaderMode)
			{
				IHeliosFirmwareInfoClass myHeliosDevice = CurrentDevice as IHeliosFirmwareInfoClass;
				uint numberOfProgressStates = 0;
				// When the cast fails, the device gets eight 250 ms waits, 2 seconds in all,
				// before a single re-check.
				if (myHeliosDevice == null)
				{
					//Re-check for HearingAid in extended period after giving some time to re-appear in run mode after firmware update
					for (int iTryToRedetect = 1; iTryToRedetect <= 8; iTryToRedetect++)
					{
						System.Threading.Thread.Sleep(250);
						// Progress within the wait is i*100/8, then divided by the 5 steps, giving
						// 2, 5, 7, 10, 12, 15, 17 and 20 for i = 1 to 8. These are added to
						// progressPct, so the wait fills one step's share.
						numberOfProgressStates = (uint)(((iTryToRedetect) * 100) / 8);
						numberOfProgressStates = numberOfProgressStates / (uint)totalProgressSteps;
						if (callBackProcedure != null)
						{
							callBackProcedure((uint)(progressPct + numberOfProgressStates), "Detecting device ...");
						}
					}
					// The wait counts as a full step and advances the caller's progressStep
					// through the ref parameter.
					progressStep++;
					progressPct = (uint)(progressStep * 100) / (uint)totalProgressSteps;
					if (callBackProcedure != null)
					{
						callBackProcedure(progressPct, "Detecting device ...");
					}
					// There is one re-check only; a device still lacking the interface gives 0
					// states.
					myHeliosDevice = CurrentDevice as IHeliosFirmwareInfoClass;
					if (myHeliosDevice == null)
					{
						return 0;
					}
				}
				string nonUsedDecalName = "";
				uint numberOfProgressStateAsPerHelios = 0;
				// firmwareImage is the .helios path set just before this call; if the file is
				// gone, 0 is returned.
				if (firmwareImage.Exists)
				{
					// Only the state count is used; the decal name output is discarded.
					myHeliosDevice.GetInfoAboutHeliosFile(firmwareImage, (int)dllGeneration, ref nonUsedDecalName, ref numberOfProgressStateAsPerHelios);

					return numberOfProgressStateAsPerHelios;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				// Bootloader mode mirrors the run-mode branch, using IHeliosFirmwareClass and
				// RetrieveFWInfoFromHeliosFile.
				IHeliosFirmwareClass myHeliosDevice = CurrentDevice as IHeliosFirmwareClass;
				uint numberOfProgressStates = 0;
				if (myHeliosDevice == null)
				{
					//Re-check for HearingAid in extended period after giving some time to re-appear in run mode after firmware update
					for (int iTryToRedetect = 1; iTryToRedetect <= 8; iTryToRedetect++)
					{
						System.Threading.Thread.Sleep(250);
						numberOfProgressStates = (uint)(((iTryToRedetect) * 100) / 8);
						numberOfProgressStates = numberOfProgressStates / (uint)totalProgressSteps;
						if (callBackProcedure != null)
						{
							callBackProcedure((uint)(progressPct + numberOfProgressStates), "Detecting device ...");
						}
					}
					progressStep++;
					progressPct = (uint)(progressStep * 100) / (uint)totalProgressSteps;
					if (callBackProcedure != null)
					{
						callBackProcedure(progressPct, "Detecting device ...");
					}
					myHeliosDevice = CurrentDevice as IHeliosFirmwareClass;
					if (myHeliosDevice == null)
					{
						return 0;
					}
				}
				string nonUsedDecalName = "";
				uint numberOfProgressStateAsPerHelios = 0;
				if (firmwareImage.Exists)
				{
					myHeliosDevice.RetrieveFWInfoFromHeliosFile(firmwareImage, dllGeneration, ref nonUsedDecalName, ref numberOfProgressStateAsPerHelios);
					return numberOfProgressStateAsPerHelios;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Forwards download progress to the caller only when the message or the percentage changed
		/// since the last forwarded value, and records both for the next comparison. With no
		/// callback, nothing is recorded.
		/// </summary>
		private void DownloadFirmwareProgressCallback(string message, uint currentProgression)
		{
			if (callBackProcedure != null)
			{
				// For example, two consecutive calls with ("Writing", 45) forward only the first;
				// a following ("Writing", 46) is forwarded.
				if ((message != progressMessage) || (currentProgression != progressPct))
				{
					progressMessage = message;
					progressPct = currentProgression;
					callBackProcedure(currentProgression, message);
				}
			}
		}

		/// <summary>
		/// Reads the whole image and checks that its last four bytes, read little-endian, equal
		/// Crc.Calculate over all preceding bytes.
		/// </summary>
		private bool CheckCRCEmbedded(FileInfo file)
		{
			// read the file content and check the crc embedded in the image
			byte[] data;
			Int32 fileSize;

			using (FileStream fileStream = file.OpenRead())
			{
				fileSize = (Int32)fileStream.Length;
				data = new byte[fileSize];
				fileStream.Read(data, 0, fileSize);
			}

			// End bytes 0x78, 0x56, 0x34, 0x12 give 0x12345678.
			UInt32 embeddedCRC = data[fileSize - 4] |
								(UInt32)data[fileSize - 3] << 8 |
								(UInt32)data[fileSize - 2] << 16 |
								(UInt32)data[fileSize - 1] << 24;

			// The CRC covers bytes 0 to fileSize-5, leaving the stored CRC out.
			return (Crc.Calculate(data, 0, fileSize - 4) == embeddedCRC);
		}

		/// <summary>
		/// Get the path to the firmware .ini file
		/// </summary>
		/// <param name="targetedFW">Target firmware version ex: "2.0.8795"</param>
		/// <returns>Path to the ini file</returns>
		private string GetIniFilePath(string targetedFW)
		{
			// Run-mode path: the folder is named from the alias, or from the device type when
			// GetAlias gives 0. The file name comes from DeviceFirmwareMapping, keyed by the
			// device's Type.
			IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
			//If wapLink device type
			if (wapLinkDevice == null)
			{
				if (CurrentDevice as IBootloaderBaseClass is IBootloaderBaseClass)
				{
					return RetrievePathInBootloaderMode(targetedFW);
				}
				else
				{
					return null;
				}
			}
			else
			{
				// For example, type 1067 with no alias and targetedFW "2.0.8795" gives
				// FIRMWARES/FW1067/FW1067-2.0.8795.
				ushort deviceTypeAlias = GetAlias(wapLinkDevice.AccessoryInfo.DeviceType, targetedFW);
				if (deviceTypeAlias == 0)
					deviceTypeAlias = wapLinkDevice.AccessoryInfo.DeviceType;

				string iniFile;
				// A type without a mapping entry returns null before anything is extracted.
				if (DeviceFirmwareMapping.TryGetValue(wapLinkDevice.Type, out iniFile))
				{
					string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

					// Extract database "folder" from package
					Database.ExtractToTemporaryFolder(downloadPath);

					// The archive path uses forward slashes. They are switched to the directory separator for
					// the extracted folder on disk.
					string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
					// A version not present in the package leaves no folder after extraction, and
					// null is returned.
					if (!Directory.Exists(downloadFolder))
					{
						return null;
					}
					else
					{
						return Path.Combine(downloadFolder, iniFile);
					}
				}
				else
				{
					return null;
				}

			}
		}

		/// <summary>
		/// Bootloader-mode path: the device type comes from protected data (SoundField and ARM9) or
		/// from GetVersion (Helios). The file name comes from DeviceTypeFirmwareMapping. ARM7,
		/// ARM9v1 and any other type give null.
		/// </summary>
		private string RetrievePathInBootloaderMode(string targetedFW)
		{
			IBootloaderBaseClass bootloaderDevice = CurrentDevice as IBootloaderBaseClass;
			if (bootloaderDevice != null)
			{
				ElrotoDeviceType myBlType = bootloaderDevice.Type;
				switch (myBlType)
				{
					case ElrotoDeviceType.BootloaderARM7: //freedis sc, nida, etc
						return null;
					case ElrotoDeviceType.BootloaderARM9v1:  //sphere, sx
						return null;
					case ElrotoDeviceType.BootloaderARM9SF: //soundfield xt
						SoundfieldProtectedData soundfieldGenData = (CurrentDevice as SoundfieldBootloaderDevice).ReadProtectedData();
						if (soundfieldGenData == null)
						{
							return null;
						}
						else
						{
							// Here the alias, not the original type, also selects the file name,
							// so an alias must itself be a key of DeviceTypeFirmwareMapping.
							ushort deviceTypeAlias = GetAlias(soundfieldGenData.AccessoryType, targetedFW);
							if (deviceTypeAlias == 0)
								deviceTypeAlias = soundfieldGenData.AccessoryType;

							string iniFile;
							if (DeviceTypeFirmwareMapping.TryGetValue(deviceTypeAlias, out iniFile))
							{
								string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

								// Extract database "folder" from package
								Database.ExtractToTemporaryFolder(downloadPath);

								string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
								if (!Directory.Exists(downloadFolder))
								{
									return null;
								}
								else
								{
									return Path.Combine(downloadFolder, iniFile);
								}
							}
							else
							{
								return null;
							}
						}

					case ElrotoDeviceType.BootloaderARM9: //cassia and onwards
						protectedArea.ProtectedArea genData = (CurrentDevice as ARM9BootloaderDevice).ReadProtectedData();
						if (genData == null)
						{
							return null;
						}
						else
						{
							// Same alias rule, with the accessory type cast from the ARM9
							// protected area.
							ushort deviceTypeAlias = GetAlias((ushort)genData.accessory_type, targetedFW);
							if (deviceTypeAlias == 0)
								deviceTypeAlias = (ushort)genData.accessory_type;

							string iniFile;
							if (DeviceTypeFirmwareMapping.TryGetValue(deviceTypeAlias, out iniFile))
							{
								string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

								// Extract database "folder" from package
								Database.ExtractToTemporaryFolder(downloadPath);

								string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
								if (!Directory.Exists(downloadFolder))
								{
									return null;
								}
								else
								{
									return Path.Combine(downloadFolder, iniFile);
								}
							}
							else
							{
								return null;
							}
						}

					case ElrotoDeviceType.BootloaderHelios: //helios
						HeliosBootloaderDevice heliosBootloaderDevice = CurrentDevice as HeliosBootloaderDevice;
						if (heliosBootloaderDevice != null)
						{
							byte major = 0;
							byte minor = 0;
							byte hwVer = 0;
							uint deviceType = 0;
							uint dataModelVer = 0;
							// Of the GetVersion outputs, only deviceType is used.
							heliosBootloaderDevice.GetVersion(ref major, ref minor, ref hwVer, ref deviceType, ref dataModelVer);

							ushort deviceTypeAlias = GetAlias((ushort)deviceType, targetedFW);
							if (deviceTypeAlias == 0)
								deviceTypeAlias = (ushort)deviceType;

							string iniFile;
							if (DeviceTypeFirmwareMapping.TryGetValue(deviceTypeAlias, out iniFile))
							{
								string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

								// Extract database "folder" from package
								Database.ExtractToTemporaryFolder(downloadPath);

								string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
								if (!Directory.Exists(downloadFolder))
								{
									return null;
								}
								else
								{
									return Path.Combine(downloadFolder, iniFile);
								}
							}
							else
							{
								return null;
							}
						}
						else
						{
							return null;
						}
					default:
						return null;
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Same layout as GetIniFilePath, but in bootloader mode only the Helios bootloader is
		/// handled; the mapped names are the .helios entries.
		/// </summary>
		private string GetHeliosFilePath(string targetedFW)
		{
			IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
			//If wapLink device type
			if (wapLinkDevice == null)
			{
				if (CurrentDevice as IBootloaderBaseClass is IBootloaderBaseClass)
				{
					IBootloaderBaseClass bootloaderDevice = CurrentDevice as IBootloaderBaseClass;
					if (bootloaderDevice != null)
					{
						ElrotoDeviceType myBlType = bootloaderDevice.Type;

						if (myBlType == ElrotoDeviceType.BootloaderHelios) //helios
						{
							HeliosBootloaderDevice heliosBootloaderDevice = CurrentDevice as HeliosBootloaderDevice;
							if (heliosBootloaderDevice != null)
							{
								byte major = 0;
								byte minor = 0;
								byte hwVer = 0;
								uint deviceType = 0;
								uint dataModelVer = 0;
								heliosBootloaderDevice.GetVersion(ref major, ref minor, ref hwVer, ref deviceType, ref dataModelVer);

								// The alias selects both the folder and the mapped .helios name.
								ushort deviceTypeAlias = GetAlias((ushort)deviceType, targetedFW);
								if (deviceTypeAlias == 0)
									deviceTypeAlias = (ushort)deviceType;

								string helosFile;
								if (DeviceTypeFirmwareMapping.TryGetValue(deviceTypeAlias, out helosFile))
								{
									string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

									// Extract database "folder" from package
									Database.ExtractToTemporaryFolder(downloadPath);

									string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
									if (!Directory.Exists(downloadFolder))
									{
										return null;
									}
									else
									{
										return Path.Combine(downloadFolder, helosFile);
									}
								}
								else
								{
									return null;
								}
							}
							else
							{
								return null;
							}
						}
						else //sphere, etc
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				// As in run mode for ini files, the alias names the folder while the device's Type
				// picks the file.
				ushort deviceTypeAlias = GetAlias(wapLinkDevice.AccessoryInfo.DeviceType, targetedFW);
				if (deviceTypeAlias == 0)
					deviceTypeAlias = wapLinkDevice.AccessoryInfo.DeviceType;

				string helosFile;
				if (DeviceFirmwareMapping.TryGetValue(wapLinkDevice.Type, out helosFile))
				{
					string downloadPath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", deviceTypeAlias, targetedFW);

					// Extract database "folder" from package
					Database.ExtractToTemporaryFolder(downloadPath);

					string downloadFolder = Path.Combine(Database.Database_ExtractFolder, downloadPath.Replace('/', Path.DirectorySeparatorChar));
					if (!Directory.Exists(downloadFolder))
					{
						return null;
					}
					else
					{
						return Path.Combine(downloadFolder, helosFile);
					}
				}
				else
				{
					return null;
				}

			}
		}

		/// <summary>
		/// Returns the first non-zero alias_fw among entries matching the device type and the exact
		/// version. It returns 0 when none exists, when the value isn't a valid ushort in invariant
		/// culture, or when the list can't be read; callers treat 0 as no alias.
		/// </summary>
		private ushort GetAlias(ushort deviceType, string targetedFW)
		{
			try
			{
				using (Stream exceptionStream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
				{
					XDocument docXMLFile = XDocument.Load(exceptionStream);

					IEnumerable<XElement> q = from query in docXMLFile.Root.Elements()
											  where (Convert.ToUInt16(query.Element("device_type").Value) == deviceType)
											  && (targetedFW == query.Element("fw_version").Value)
											  select query;
					ushort deviceTypeAlias = 0;
					foreach (var item in q)
					{
						try
						{
							//added for alias fw
							if (item.Element("alias_fw") != null)
							{
								// An alias of 0 keeps the loop going to later entries.
								deviceTypeAlias = Convert.ToUInt16(item.Element("alias_fw").Value, CultureInfo.InvariantCulture);
							}
						}
						catch (NullReferenceException)
						{ }

						if (deviceTypeAlias > 0)
						{
							break;
						}
					}
					return deviceTypeAlias;
				}
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Trims a query to one entry per version by removing repeats from the loaded XDocument
		/// itself. The first fw_version seen is kept and each later element with the same value is
		/// removed. Because the argument is a deferred query over that document, each Count()
		/// re-runs it and sees the removals. Both call sites pass queries whose entries all share
		/// one fw_version.
		/// </summary>
		private void CleanupFWOfferingWithDistinctFWVersions(ref IEnumerable<XElement> elements)
		{
			string foundFWVersion = string.Empty;
			// The loop repeats until the re-run query yields at most one entry.
			while (elements.Count() > 1)
			{
				foreach (var item in elements)
				{
					foreach (var item2 in item.Elements("fw_version"))
					{
						// The first branch fires only while foundFWVersion is empty, so the first
						// element met is the one kept.
						if ((string.Compare(foundFWVersion, item2.Value) != 0) && (foundFWVersion == string.Empty))
						{
							foundFWVersion = item2.Value;
						}
						else if ((string.Compare(foundFWVersion, item2.Value) == 0) && (foundFWVersion != string.Empty))
						{
							item.Remove();
						}
					}
				}
			}
		}
	}
}
