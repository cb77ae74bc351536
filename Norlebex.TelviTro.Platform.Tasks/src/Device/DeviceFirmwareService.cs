/*
 * Lists, selects and installs firmware for devices reached either directly over USB or wirelessly
 * through a relay device, and classifies devices by whether the automatic update strategy can
 * serve them. USB devices are handled by a USBDeviceFirmwareManager and wireless ones by a
 * DMDeviceFirmwareManager built from the relay's WACP and WFU channels, each disposed at the end
 * of its call. The automatic path loads the firmware exception list XML through
 * Database.GetStream, keeps "valid" entries for the device type that fit its hardware version, and
 * GetFirmwareForStrategy picks the highest remaining version. InternalID is shared state:
 * GetValidFirmwares (USB path) and GetFirmwareForStrategy set it, and CurrentDeviceInBLMode reads
 * it, so the ARM9 bootloader hardware-version helpers resolve whichever device was set last. Each
 * compatibility query reruns the whole strategy lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device.Managers.USBDevices;
using Norlebex.TelviTro.Platform.Device.Devices.ARM9;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices;
using Database = Norlebex.TelviTro.Platform.Device.Interface.Database;
using Norlebex.TelviTro.Platform.Device.Devices;
using Norlebex.TelviTro.Platform.Device.Devices.Helios;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class DeviceFirmwareService : DeviceBaseServices, IDeviceFirmwareService
    {
        /// <summary>
        /// Name of the configuration item that GetItem looks up for both the raw and the formatted
        /// hardware version.
        /// </summary>
        protected const string HardwareVersionItemName = "hardwareVersion";
        /// <summary>
        /// Upper bound on the number of read rounds in GetItem's loop.
        /// </summary>
        protected const int MaxAttempts = 100;

        /// <summary>
        /// Id of the device from the most recent call that set it; CurrentDeviceInBLMode uses it to
        /// fetch the device again from the USB monitor.
        /// </summary>
        protected uint InternalID { get; set; }

        /// <summary>
        /// A null device gives null rather than an exception. Otherwise one Firmware is built for
        /// each version string the device reports. A failed metadata lookup still lists the
        /// version, with null title and text and generation 0. Any failure while building the list
        /// discards it entirely and raises DeviceProtocolNotFound.
        /// </summary>
        public IList<Firmware> GetValidFirmwares(IDevice device)
        {
            if (device == null)
                return null;

            IList<Firmware> validFirmwares = new List<Firmware>();
            string[] firmwaresSupported = null;

            if (!device.isWireless)
            {
                bool allReadyForFirmwareUpdate = false;
                // Stored before any lookup so that CurrentDeviceInBLMode resolves this same device
                // later.
                InternalID = device.Id;
                // The ready flag is passed by reference as the monitor requires, but its value
                // after the call is not read here.
                IElrotoDevice dev = USBMonitor.GetUSBDevice(device.Id, ref allReadyForFirmwareUpdate);
                if (dev == null)
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceDisconnected);
                // Audio and Deaf device types are rejected before a firmware manager is opened for
                // them.
                if ((dev.Type == ElrotoDeviceType.Audio) || (dev.Type == ElrotoDeviceType.Deaf))
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceIsNotUpdatable);
                // The using block disposes the manager on every exit, including the exceptions
                // thrown inside it.
                using (USBDeviceFirmwareManager usbDevFirmwareManager = new USBDeviceFirmwareManager(dev.Id))
                {
                    firmwaresSupported = usbDevFirmwareManager.GetFirmwaresSupported();
                    // A null or empty list is treated the same as a device whose protocol cannot
                    // be found.
                    if ((firmwaresSupported == null) || (firmwaresSupported.Length == 0))
                        throw new GetValidFirmwaresException(GetValidFirmwaresException.Failure.DeviceProtocolNotFound);

                    try
                    {
                        foreach (string fw in firmwaresSupported)
                        {
                            string title = null;
                            string text = null;
                            uint genInfo = 0;
                            // Each of the three lookups may throw. Swallowing the exception here
                            // keeps the version in the list with whatever values were read before
                            // the failure.
                            try
                            {
                                title = usbDevFirmwareManager.GetFirmwareInformationTitle(fw, device.Type);
                                text = usbDevFirmwareManager.GetFirmwareInformationText(fw, device.Type);
                                genInfo = usbDevFirmwareManager.GetFirmwareInformationDLLGeneration(fw, device.Type);
                            }
                            catch { }

                            // The FirmwareVersion is parsed inside the outer try, so one
                            // unparsable version string turns the whole call into a
                            // DeviceProtocolNotFound failure.
                            validFirmwares.Add(new Firmware(device.Type, new FirmwareVersion(fw),
                                                title, text, genInfo));
                        }
                        return validFirmwares;
                    }
                    catch
                    {
                        // Any exception from the loop replaces the partially built list with this
                        // single failure.
                        throw new GetValidFirmwaresException(GetValidFirmwaresException.Failure.DeviceProtocolNotFound);
                    }
                }
            }
            else
            {
                bool allReadyForFirmwareUpdate = false;
                // The relay is looked up by the RelayDM id, not by the wireless device's own id.
                IElrotoDevice relayDM = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref allReadyForFirmwareUpdate);
                // Both interfaces are required because the manager below takes both channels. A
                // null relay fails this test too and gets the same exception.
                if (!(relayDM is IWACPBaseClass && relayDM is IWFUBaseClass))
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceHasNotSupportedControlMedia);
                using (DMDeviceFirmwareManager dmDevFirmManager = new DMDeviceFirmwareManager(((IWACPBaseClass)relayDM).RelayWACP, ((IWFUBaseClass)relayDM).RelayWFU, device.Id, device.recvInfo))
                {
                    // A device in bootloader mode reports its versions through the WFU query
                    // instead of the normal one.
                    if (device.isDeviceInBootloaderMode == false)
                    {
                        firmwaresSupported = dmDevFirmManager.GetFirmwaresSupported();
                    }
                    else
                    {
                        firmwaresSupported = dmDevFirmManager.GetFirmwaresSupportedInWFU();
                    }

                    if ((firmwaresSupported == null) || (firmwaresSupported.Length == 0))
                    {
                        throw new GetValidFirmwaresException(GetValidFirmwaresException.Failure.DeviceProtocolNotFound);
                    }
                    try
                    {
                        foreach (string fw in firmwaresSupported)
                        {
                            string title = null;
                            string text = null;
                            try
                            {
                                title = dmDevFirmManager.GetFirmwareInformationTitle(fw, device.Type);
                                text = dmDevFirmManager.GetFirmwareInformationText(fw, device.Type);
                            }
                            catch { }
                            // The wireless path reads no DLL generation, so the Firmware is built
                            // without one.
                            validFirmwares.Add(new Firmware(device.Type, new FirmwareVersion(fw), title, text));
                        }
                        return validFirmwares;
                    }
                    catch
                    {
                        throw new GetValidFirmwaresException(GetValidFirmwaresException.Failure.DeviceProtocolNotFound);
                    }
                }
            }
        }

        /// <summary>
        /// USB devices receive the version string and DllGeneration of the given Firmware. Wireless
        /// devices also need a hardware version string for the receiver, derived in one of two ways
        /// depending on bootloader mode.
        /// </summary>
        public void InstallFirmware(IDevice device, Firmware firmware, Globals.Globals.InstallFirmwareProgressCallback progressCallback)
        {
            if (!device.isWireless)
            {
                bool allReadyForFirmwareUpdate = false;
                IElrotoDevice dev = USBMonitor.GetUSBDevice(device.Id, ref allReadyForFirmwareUpdate);
                if (dev == null)
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceDisconnected);
                if ((dev.Type == ElrotoDeviceType.Audio) || (dev.Type == ElrotoDeviceType.Deaf))
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceIsNotUpdatable);
                using (USBDeviceFirmwareManager usbDevFirmwareManager = new USBDeviceFirmwareManager(dev.Id))
                {
                    // The version goes over as its string form, alongside the DLL generation
                    // carried by the Firmware object, for example one returned by
                    // GetFirmwareForStrategy.
                    usbDevFirmwareManager.InstallFirmwareOnTransmitter(firmware.Version.ToString(), firmware.DllGeneration, progressCallback);
                }
            }
            else
            {
                bool allReadyForFirmwareUpdate = false;

                IElrotoDevice relayDM = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref allReadyForFirmwareUpdate);

                // Initial text only; both branches below overwrite it before it is used.
                string sHwDM = "?.?.?.?";
                if (!(relayDM is IWACPBaseClass && relayDM is IWFUBaseClass))
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.DeviceHasNotSupportedControlMedia);

                using (DMDeviceFirmwareManager dmDevFirmManager = new DMDeviceFirmwareManager(((IWACPBaseClass)relayDM).RelayWACP, ((IWFUBaseClass)relayDM).RelayWFU, device.Id, device.recvInfo))
                {
                    if (device.isDeviceInBootloaderMode == true)
                    {
                        // HW version is rev1.0.x.x
                        sHwDM = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                            (byte)(device.recvInfo.ROMType >> 8), (byte)(device.recvInfo.ROMType), (byte)(device.recvInfo.ROMVersion >> 8), (byte)(device.recvInfo.ROMVersion));
                    }
                    else
                    {
                        // HW version is rev.0.0.2.x
                        Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types.ExtMonitoringInfos extRecvInfo = dmDevFirmManager.DMReceiverExtInfos;
                        sHwDM = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                            (byte)(extRecvInfo.ChipVersion >> 24), (byte)(extRecvInfo.ChipVersion >> 16), (byte)(extRecvInfo.ChipVersion >> 8), (byte)(extRecvInfo.ChipVersion));
                    }

                    // The bootloader flag and the relay are passed along so the manager can choose
                    // its install path.
                    dmDevFirmManager.InstallFirmwareOnReceiver(firmware.Version.ToString(), sHwDM, progressCallback, device.isDeviceInBootloaderMode, relayDM);
                }
            }
        }

        /// <summary>
        /// Returns the highest version from the automatic-update list. When upgrade is false, only
        /// versions strictly below a per-type cap are considered. The result is null when the list
        /// is null or nothing survives the filter. Title and text are left empty, and the
        /// generation is looked up from the exception list.
        /// </summary>
        public Firmware GetFirmwareForStrategy(IDevice device, bool upgrade)
        {
            uint dllgeneration = 0;

            bool bObsolete = false;
            // Must be set before the lookup: for ARM9 bootloader devices, that lookup reads the
            // hardware version through CurrentDeviceInBLMode, which resolves InternalID.
            InternalID = device.Id;
            string[] firmwares = GetFirmwaresSupportedDuringAUtomaticFWUpdate(device, ref bObsolete);
            if (firmwares == null)
                return null;
            using (Database.GetStream(Database.FirmwareExceptionList_FileName, false))
            {
                // Empty version strings are dropped. Each survivor is wrapped in an anonymous
                // object so that the cap filter below can be chained onto the same query.
                var fmw = from query in firmwares
                          where query.ToString().Length > 0
                          select new {version = query };
                if (!upgrade)
                {
                    string queryVersion;

                    // The listed types get cap "0.0.0" and every other type gets "4.0.0". With
                    // "4.0.0", "3.9.1" passes and "4.0.0" itself is dropped, because the test is
                    // strictly less than.
                    switch (device.Type)
                    {
                        case 1040:
                        case 1041:
                        case 1054:
                        case 1058:
                        case 1059:
                        case 1060:
                        case 1061:
                        case 1064:
                        case 1065:
                        case 1067:
                        case 1071:
                        case 1072:
                        case 1073:
                        case 1079:
                        case 1080:
                        case 1082:
                        case 1083:
                        case 1084:
                        case 1086:
                            queryVersion = "0.0.0";
                            break;
                        default:
                            queryVersion = "4.0.0";
                            break;
                    }
                    // Compared part by part as numbers, so "10.0.0" is above the cap "4.0.0".
                    fmw = from query in fmw
                          where new FirmwareVersion(query.version).CompareTo(new FirmwareVersion(queryVersion)) < 0
                          select query;
                }
                // Running maximum over the filtered versions; it stays null if the filter leaves
                // nothing.
                FirmwareVersion latestFirmware = null;
                foreach (var filteredfirmware in fmw)
                {
                    FirmwareVersion currentFW = new FirmwareVersion(filteredfirmware.version);
                    // Strictly less than, so a repeated equal version keeps the first occurrence
                    // and does not repeat the generation lookup.
                    if (latestFirmware == null || latestFirmware.CompareTo(currentFW) < 0)
                    {
                        latestFirmware = currentFW;

                        try
                        {
                            // The generation is fetched only when a new maximum is found. If the
                            // lookup throws, dllgeneration keeps whatever value it held before.
                            dllgeneration = GetFirmwareInformationDLLGeneration(filteredfirmware.version, device.Type);
                        }
                        catch { }
                    }
                }
                if (latestFirmware == null)
                    return null;
                // Example: candidates "3.1.0" and "3.2.0" with generation "2" on the latter give a
                // Firmware for 3.2.0 with generation 2.
                return new Firmware(device.Type, latestFirmware, "", "", dllgeneration);
            }
        }

        /// <summary>
        /// Gets the content of the requested field.
        /// </summary>
        /// <param name="fwVersion">Filter search criteria: the FW version.</param>
        /// <param name="sTag">the requested xml tag</param>
        /// <param name="accessoryType"></param>
        /// <returns>the content of the requested field</returns>
        private string GetFirmwareInformation(string fwVersion, string sTag, ushort accessoryType)
        {
            // Loads the exception list afresh on each call and finds entries whose device_type,
            // parsed as a 16-bit number, equals accessoryType and whose fw_version text matches
            // exactly. It returns the text of the sTag child of the first match. Any exception,
            // such as an entry without device_type or a non-numeric type, makes the whole lookup
            // return null.
            try
            {
                using (Stream input = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    // The query is deferred, but XDocument.Load has already read the stream into
                    // memory. Count and First therefore each run the filter again over the loaded
                    // document.
                    IEnumerable<XElement> FirmwareInformationDatabase = from query in XDocument.Load(input).Root.Elements()
                                                                        where Convert.ToUInt16(query.Element("device_type").Value) == accessoryType &&
                                                                        String.Equals(query.Element("fw_version").Value, fwVersion)
                                                                        select query;

                    // A LINQ query result is never null; the empty case is the Count check below.
                    if (FirmwareInformationDatabase != null)
                    {
                        if (FirmwareInformationDatabase.Count() == 0)
                        {
                            return null;
                        }
                        if (FirmwareInformationDatabase.First() != null)
                        {
                            // A missing tag gives null. A present but empty tag gives an empty
                            // string, because XElement.Value returns "" rather than null.
                            if (FirmwareInformationDatabase.First().Element(sTag) == null)
                            {
                                return null;
                            }
                            if (FirmwareInformationDatabase.First().Element(sTag).Value == null)
                            {
                                return null;
                            }
                            return FirmwareInformationDatabase.First().Element(sTag).Value;
                        }
                        return null;
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the helper DLL generation of the specified firmware.
        /// </summary>
        /// <param name="fwVersion">The FW version.</param>
        /// <param name="accessoryType">The accessory type.</param>
        /// <returns>the DLL generation or 0 if not found.</returns>
        private uint GetFirmwareInformationDLLGeneration(string fwVersion, ushort accessoryType)
        {
            // Reads the heliosHelper_generation tag. A missing or empty tag gives 0, and "3" gives
            // 3. Non-numeric text makes Convert.ToUInt32 throw to the caller.
            string generation = GetFirmwareInformation(fwVersion, "heliosHelper_generation", accessoryType);
            if (generation != null)
            {
                if (generation.Length > 0)
                    return Convert.ToUInt32(generation);
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Gets the hardware version of the device.
        /// </summary>
        /// <returns></returns>
        private string GetRawHardwareVersionNumber(IDevice device)
        {
            // The raw form is the item's StringValue. It is compared later as a decimal integer
            // against major*256+minor values from the XML.
            ConfigItem item = GetItem(device, HardwareVersionItemName);
            if (item == null)
                return string.Empty;
            return item.StringValue;
        }

        /// <summary>
        /// Gets the hardware version of the device.
        /// </summary>
        /// <returns></returns>
        private string GetFormattedHardwareVersionNumber(IDevice device)
        {
            // Formats the first two data bytes as high.low. For example, Data {0x05, 0x02} gives
            // "2.5". Data shorter than two bytes throws to the caller.
            ConfigItem item = GetItem(device, HardwareVersionItemName);
            if (item == null)
                return string.Empty;
            byte[] data = item.Data;
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", data[1], data[0]);
        }

        /// <summary>
        /// Gets the hardware version of the device in ARM9_Bootloader mode.
        /// </summary>
        /// <returns></returns>
        private string GetRawHardwareVersionNumberInARM9BLMode()
        {
            // Resolved through CurrentDeviceInBLMode, so it depends on InternalID rather than on a
            // device argument.
            ARM9BootloaderDevice device = CurrentDeviceInBLMode as ARM9BootloaderDevice;
            if (device != null)
            {
                // The decimal form of hardware_version, matching the raw integer format that the
                // hw tag comparisons expect.
                return device.ReadProtectedData().hardware_version.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the hardware version of the device in ARM9_Bootloader mode.
        /// </summary>
        /// <returns></returns>
        private string GetFormattedHardwareVersionNumberInARM9BLMode()
        {
            ARM9BootloaderDevice device = CurrentDeviceInBLMode as ARM9BootloaderDevice;
            if (device != null)
            {
                // BitConverter uses machine byte order. On little-endian hardware data[0] is the
                // low byte, so 0x0203 becomes "2.3".
                byte[] data = BitConverter.GetBytes(device.ReadProtectedData().hardware_version);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", data[1], data[0]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Searches the specified item by name.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="itemName">The item name.</param>
        /// <returns>the corresponding item or null of not found.</returns>
        private Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItem GetItem(IDevice device, string itemName)
        {
            // Finds the item descriptor by name, then reads its current data by index, repeating
            // while the read returns null. The result is null if the device has no configuration
            // interface, the descriptor is not found, or anything throws, including the cast to
            // IWAPlinkBaseClass.
            try
            {
                IConfigurationClass devConfig = device.device as IConfigurationClass;
                if (devConfig == null)
                    return null;
                int ctr = 0;
                ConfigItem item = null;
                // Stops at the first non-null read or after MaxAttempts rounds. If every round
                // reads null, null is returned.
                while ((ctr < MaxAttempts) && (item == null))
                {
                    item = ConfigItems.GetItem((IWAPlinkBaseClass)devConfig, itemName);
                    if (item == null)
                        return null;
                    item = devConfig.ReadData(item.Index);
                    ctr++;
                }
                return item;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compares the FW version of the target device with the specified version.
        /// </summary>
        /// <param name="version">The version to be compared.</param>
        /// <returns>'0' if both versions are equal, a positive value if the other version is greater and a negative value that the other version is lower.</returns>
        private int CompareVersionWith(IDevice device, string version)
        {
            // The version needs at least three dot-separated parts, or indexing throws to the
            // caller. A third part of up to two characters goes over as one byte. A longer one is
            // split into two bytes: "1.2.513" gives 513 = 0x0201, so upper 2 and lower 1.
            IWAPlinkBaseClass wapLinkDevice = device.device as IWAPlinkBaseClass;
            if (wapLinkDevice != null)
            {
                string[] versionParts = version.Split('.');
                if (versionParts[2].Length <= 2)
                    return wapLinkDevice.AccessoryInfo.CompareVersionWith(Convert.ToByte(versionParts[0]),
                        Convert.ToByte(versionParts[1]),
                        Convert.ToByte(versionParts[2]));
                else
                {
                    byte upperByteRevision = (byte)(Convert.ToUInt16(versionParts[2]) >> 8);
                    byte lowerByteRevision = (byte)Convert.ToUInt16(versionParts[2]);
                    return wapLinkDevice.AccessoryInfo.CompareVersionWith(Convert.ToByte(versionParts[0]),
                        Convert.ToByte(versionParts[1]), upperByteRevision, lowerByteRevision);
                }
            }

            //other device types are newer
            return 1;
        }

        /// <summary>
        /// Gets the firmwares supported during aUtomatic FW update.
        /// </summary>
        /// <returns></returns>
        private string[] GetFirmwaresSupportedDuringAUtomaticFWUpdate(IDevice device, ref bool bObsolete)
        {
            // Cleared first so that every early return reports not obsolete.
            bObsolete = false;
            try
            {
                IWAPlinkBaseClass wapLinkDevice = device.device as IWAPlinkBaseClass;
                IEnumerable<XElement> firmwareInformationDatabase;
                IList<string> foundFirmwareVersions = new List<string>();
                string strHardwareVersion = string.Empty;
                string strHardwareVersionFormatted = string.Empty;
                bool CompatibilityFound = false;
                // WAPlink devices take their hardware version from the configuration item and
                // their type from AccessoryInfo.DeviceType.
                if (wapLinkDevice != null)
                {
                    strHardwareVersion = GetRawHardwareVersionNumber(device);
                    strHardwareVersionFormatted = GetFormattedHardwareVersionNumber(device);
                    using (Stream input = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                    {
                        firmwareInformationDatabase = from query in XDocument.Load(input).Root.Elements()
                                                      where Convert.ToUInt16(query.Element("device_type").Value) == wapLinkDevice.AccessoryInfo.DeviceType &&
                                                      String.Equals(query.Element("status").Value, "valid")
                                                      select query;
                        // The deferred query stays usable after the stream is disposed, because
                        // the document is already loaded in memory.
                        if (!firmwareInformationDatabase.Any())
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // Bootloader devices fill the hardware strings only when they are ARM9
                    // devices, through InternalID. Other bootloader devices leave them empty.
                    if (device.device is IBootloaderBaseClass)
                    {
                        if (device.device is ARM9BootloaderDevice)
                        {
                            strHardwareVersion = GetRawHardwareVersionNumberInARM9BLMode();
                            strHardwareVersionFormatted = GetFormattedHardwareVersionNumberInARM9BLMode();
                        }
                        IBootloaderBaseClass device2 = device.device as IBootloaderBaseClass;
                        if (device2 != null)
                        {
                            ElrotoDeviceType dev = device2.Type;
                            switch (dev)
                            {
                                // Nucleus22 and Platinum13 bootloader devices get no firmware list
                                // at all.
                                case ElrotoDeviceType.Nucleus22:
                                    return null;
                                case ElrotoDeviceType.Platinum13:
                                    return null;
                                case ElrotoDeviceType.SF_VirtualDevice:
                                    // The accessory type comes from the protected data. The
                                    // hardware strings stay empty, so later only entries with no
                                    // hw tags can qualify.
                                    SoundfieldBootloaderDevice SBootloaderDevice = device.device as SoundfieldBootloaderDevice;
                                    SoundfieldProtectedData genDataSoundField = SBootloaderDevice.ReadProtectedData();
                                    if (genDataSoundField != null)
                                    {
                                        using (Stream input = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                                        {
                                            firmwareInformationDatabase = from query in XDocument.Load(input).Root.Elements()
                                                                          where Convert.ToUInt16(query.Element("device_type").Value) == genDataSoundField.AccessoryType &&
                                                                          String.Equals(query.Element("status").Value, "valid")
                                                                          select query;
                                            if (firmwareInformationDatabase.Count() == 0)
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                    else
                                    { return null; }
                                    break;
                                case ElrotoDeviceType.Nucleus24:
                                    // The accessory type comes from the protected area. The
                                    // hardware strings were filled above, because this device is
                                    // ARM9.
                                    ARM9BootloaderDevice device3 = device.device as ARM9BootloaderDevice;
                                    protectedArea.ProtectedArea genData = device3.ReadProtectedData();
                                    if (genData != null)
                                    {
                                        using (Stream input = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                                        {
                                            firmwareInformationDatabase = from query in XDocument.Load(input).Root.Elements()
                                                                          where Convert.ToUInt16(query.Element("device_type").Value) == (ushort)genData.accessory_type &&
                                                                          String.Equals(query.Element("status").Value, "valid")
                                                                          select query;
                                            if (firmwareInformationDatabase.Count() == 0)
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                    else
                                    { return null; }
                                    break;
                                case ElrotoDeviceType.Helios:
                                    // Matched by the bootloader device's own DeviceType. The
                                    // hardware strings stay empty here as well.
                                    HeliosBootloaderDevice HBootloaderDevice = device.device as HeliosBootloaderDevice;
                                    if (HBootloaderDevice != null)
                                    {
                                        using (Stream input = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                                        {
                                            firmwareInformationDatabase = from query in XDocument.Load(input).Root.Elements()
                                                                          where Convert.ToUInt16(query.Element("device_type").Value) == (ushort)HBootloaderDevice.DeviceType &&
                                                                          String.Equals(query.Element("status").Value, "valid")
                                                                          select query;
                                            if (firmwareInformationDatabase.Count() == 0)
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                    else
                                    { return null; }
                                    break;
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
                // bObsolete stays true only if every fw_version compares below zero against the
                // device, and stops at the first that does not. Any exception resets it to false.
                // A non-WAPlink device compares as 1, so it is never obsolete.
                try
                {
                    bObsolete = true;
                    foreach (XElement e in firmwareInformationDatabase)
                    {
                        foreach (XElement e2 in e.Elements("fw_version"))
                        {
                            int res = CompareVersionWith(device, e2.Value);
                            bObsolete = (res < 0);
                            if (!bObsolete)
                                break;
                        }
                        if (!bObsolete)
                            break;
                    }
                }
                catch
                {
                    bObsolete = false;
                }
                // Second pass. An entry qualifies if the device's hardware integer is at most some
                // hw_upto_version value, or equals some hw_version value. An entry with neither
                // tag qualifies unconditionally.
                CompatibilityFound = false;
                bool hw_upto_version_tag_present = false;
                bool hw_version_tag_present = false;
                foreach (XElement e in firmwareInformationDatabase)
                {
                    hw_upto_version_tag_present = false;
                    hw_version_tag_present = false;
                    foreach (XElement e2 in e.Elements("hw_upto_version"))
                    {
                        hw_upto_version_tag_present = true;
                        try
                        {
                            char[] charSeparators = new char[] { '.' };
                            string[] values = e2.Value.Split(charSeparators);
                            // "2.5" becomes 2*256+5 = 517. A tag missing its minor part, or with
                            // non-numeric parts, throws and is skipped by the empty catch.
                            int hwVersion = Convert.ToInt32(values[0]) * 256 + Convert.ToInt32(values[1]);
                            // With raw hardware "517", a hw_upto_version of "2.5" or higher
                            // matches. Each matching tag adds the version again, so the list can
                            // hold duplicates; GetFirmwareForStrategy keeps only the maximum.
                            if (strHardwareVersion.Length > 0 && Convert.ToInt32(strHardwareVersion) <= hwVersion)
                            {
                                foundFirmwareVersions.Add(e.Element("fw_version").Value);
                                CompatibilityFound = true;
                                hw_version_tag_present = true;
                            }
                        }
                        catch { }
                    }
                    // hw_version tags are checked only when no hw_upto_version tag matched.
                    if (!hw_version_tag_present)
                    {
                        foreach (XElement e2 in e.Elements("hw_version"))
                        {
                            hw_upto_version_tag_present = true;
                            try
                            {
                                char[] charSeparators = new char[] { '.' };
                                string[] values = e2.Value.Split(charSeparators);
                                int hwVersion = Convert.ToInt32(values[0]) * 256 + Convert.ToInt32(values[1]);
                                if (strHardwareVersion.Length > 0 && Convert.ToInt32(strHardwareVersion) == hwVersion)
                                {
                                    foundFirmwareVersions.Add(e.Element("fw_version").Value);
                                    CompatibilityFound = true;
                                    hw_version_tag_present = true;
                                }
                            }
                            catch { }
                        }
                    }
                    // Both loops set this flag as soon as a tag exists, even without a match. An
                    // entry whose tags all failed is therefore excluded.
                    if (!hw_upto_version_tag_present)
                    {
                        // Hardware not in table
                        foundFirmwareVersions.Add(e.Element("fw_version").Value);
                        CompatibilityFound = true;
                    }
                }
                // The flag is set exactly when at least one version was added.
                if (CompatibilityFound)
                    return foundFirmwareVersions.ToArray<string>();
                return null;
            }
            catch (Exception)
            {
                // bObsolete keeps whatever value it had reached when the exception occurred.
                return null;
            }
        }

        /// <summary>
        /// Gets the state of compatibility of a device.
        /// </summary>
        /// <param name="deviceCanBeReadButNotUpdated">if a device cannot be updated during the automatic FW update, but does provide read only (obsolete) HW versions, this flag is set to true.</param>
        /// <param name="devicetypeIsNotHandled">If the device type is not handled this flag is set to true.</param>
        /// <returns></returns>
        private bool GetCompatibilityOfDevice(IDevice device, bool upgrade, out bool deviceCanBeReadButNotUpdated, out bool devicetypeIsNotHandled)
        {
            // A null strategy result is turned into an exception so that it shares the catch path
            // with real failures. There the device counts as readable but not updatable. The
            // listed types on firmware 2.3.0 or later stay handled and are compatible only when
            // upgrade is false. Example: 2.2.9 is unhandled; 2.3.0 with upgrade false gives true.
            bool isCompatibleToStrategy = false;

            try
            {
                if (GetFirmwareForStrategy(device, upgrade) == null)
                {
                    //this is an obsolete HW
                    throw new GetValidFirmwaresException(GetValidFirmwaresException.Failure.DeviceProtocolNotFound);
                }
                deviceCanBeReadButNotUpdated = false;
                devicetypeIsNotHandled = false;
                isCompatibleToStrategy = true;
            }
            catch
            {
                deviceCanBeReadButNotUpdated = true;

                switch (device.Type)
                {
                    //these devices cannot be updated
                    case 44:
                    case 53:
                    case 68:
                        FirmwareVersion minSupportedFirmwareVersions = new FirmwareVersion(2, 3, 0);
                        if (device.FirmwareVersion.CompareTo(minSupportedFirmwareVersions) < 0)
                        {
                            devicetypeIsNotHandled = true;
                            isCompatibleToStrategy = false;
                        }
                        else
                        {
                            devicetypeIsNotHandled = false;
                            isCompatibleToStrategy = !upgrade;
                        }
                        break;
                    default:
                        devicetypeIsNotHandled = true;
                        isCompatibleToStrategy = false;
                        break;
                }
            }
            return isCompatibleToStrategy;
        }

        /// <summary>
        /// Runs the full strategy lookup on each call. The initial values of the out variables are
        /// always overwritten.
        /// </summary>
        public bool IsCompatibleToStrategy(IDevice device, bool upgrade)
        {
            bool deviceCanBeReadButNotUpdated = true;
            bool deviceTypeIsNotHandled = true;
            return GetCompatibilityOfDevice(device, upgrade, out deviceCanBeReadButNotUpdated, out deviceTypeIsNotHandled);
        }

        /// <summary>
        /// Evaluated with upgrade true, so the result depends on whether an upgrade candidate
        /// exists.
        /// </summary>
        public bool CanGetReadButNotUpdated(IDevice device)
        {
            bool deviceCanBeReadButNotUpdated = true;
            bool deviceTypeIsNotHandled = true;
            GetCompatibilityOfDevice(device, true, out deviceCanBeReadButNotUpdated, out deviceTypeIsNotHandled);
            return deviceCanBeReadButNotUpdated;
        }

        /// <summary>
        /// True when no upgrade candidate exists and the type is not listed, or is listed with
        /// firmware below 2.3.0.
        /// </summary>
        public bool IsNotHandled(IDevice device)
        {
            bool deviceCanBeReadButNotUpdated = true;
            bool deviceTypeIsNotHandled = true;
            GetCompatibilityOfDevice(device, true, out deviceCanBeReadButNotUpdated, out deviceTypeIsNotHandled);
            return deviceTypeIsNotHandled;
        }

        /// <summary>
        /// Gets the current device in BL mode.
        /// </summary>
        /// <value>The current device in BL mode.</value>
        public IElrotoDevice CurrentDeviceInBLMode
        {
            get
            {
                // The flag is passed by reference as required, and its value after the call is
                // ignored.
                bool ArrivingDeviceReadyForFirmwareUpdate = true;
                return USBDeviceMonitor.GetInstance().GetUSBDevice(this.InternalID, ref ArrivingDeviceReadyForFirmwareUpdate);
            }
        }

        /// <summary>
        /// Determines whether the calling installed application is obsolet.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if obsolete; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCallingApplicationObsolete(IDevice device)
        {
            // A null device is reported as not obsolete.
            if (device == null)
                return false;

            if (!device.isWireless)
            {
                bool allReadyForFirmwareUpdate = false;
                IElrotoDevice dev = USBMonitor.GetUSBDevice(device.Id, ref allReadyForFirmwareUpdate);
                if (dev != null)
                {
                    using (USBDeviceFirmwareManager usbDevFirmwareManager = new USBDeviceFirmwareManager(dev.Id))
                    {
                        try
                        {
                            // Only an exception from the status query is swallowed; execution then
                            // falls through to the false below.
                            return usbDevFirmwareManager.GetCallingApplicationObsolescenceStatus();
                        }
                        catch { }
                    }
                }
            }
            else
            {
                bool allReadyForFirmwareUpdate = false;
                IElrotoDevice relayDM = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref allReadyForFirmwareUpdate);
                using (DMDeviceFirmwareManager dmDevFirmManager = new DMDeviceFirmwareManager(((IWACPBaseClass)relayDM).RelayWACP, ((IWFUBaseClass)relayDM).RelayWFU, device.Id, device.recvInfo))
                {
                    // Devices in bootloader mode are not queried and fall through to false.
                    if (!device.isDeviceInBootloaderMode)
                    {
                        try
                        {
                            return dmDevFirmManager.GetCallingApplicationObsolescenceStatus();
                        }
                        catch { }
                    }
                }
            }
            // Reached when the USB device is absent, the wireless device is in bootloader mode, or
            // the status query threw.
            return false;
        }
    }
}
