using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Specialization of Helios device in bootloaderMode.
    /// </summary>
    public class HeliosBootloaderDevice : BootloaderBaseDevice, IRebootClass, IElrotoDevice, IHeliosBootloaderBaseClass, IHeliosFirmwareClass
    {
        #region Private members

        /// <summary>
        /// Stays 0 until a GetVersion call gets an answer whose device type is non-zero.
        /// </summary>
        private uint id;
        private byte version;
        private byte revision;
        private byte minorRevision;
        private uint deviceType;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor - only accessible from DeviceManager.
        /// </summary>
        internal HeliosBootloaderDevice(HidDevice hidDevice) : base(hidDevice)
        {
            // HeliosPacket.ReportID is static, so this assignment affects every Helios packet sent
            // after it, not only the ones for this device.
            HeliosPacket.ReportID = 1;     // To work in bootloader mode; reportId is always 1

            // The values filled in here are thrown away. The call only matters because it updates
            // the private fields as a side effect.
            byte paramVersion = 0, paramRevision = 0, paramMinor_revision = 0;
            uint paramDeviceType = 0, paramDeviceUniqueID = 0;
            // get firmware version and other info.
            this.GetVersion(ref paramVersion, ref paramRevision, ref paramMinor_revision, ref paramDeviceType, ref paramDeviceUniqueID);

        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the device Unique identification
        /// </summary>
        public override uint Id
        {
            get
            {
                // Holds 0 if the constructor's version read failed.
                return id;
            }
        }
        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.HELIOS_BOOTLOADER;
            }
        }

        /// <summary>
        /// Gets the type description.
        /// </summary>
        /// <value>The type description.</value>
        public override string TypeDescription
        {
            get
            {
                return "Helios Bootloader";
            }
        }
        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public override uint Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Gets the revision.
        /// </summary>
        /// <value>The revision.</value>
        public override uint Revision
        {
            get
            {
                return revision;
            }
        }

        /// <summary>
        /// Gets the minor revision.
        /// </summary>
        /// <value>The minor revision.</value>
        public override uint MinorRevision
        {
            get
            {
                return minorRevision;
            }
        }

        /// <summary>
        /// Device type (AccessoryService.AccessoryType enum in ElrotoCS)
        /// </summary>
        public uint DeviceType
        {
            get
            {
                return deviceType;
            }
        }
        /// <summary>
        /// The device unique UID
        /// </summary>
        public uint DeviceUID
        {
            get
            {
                return id;
            }
        }
        /// <summary>
        /// Convert the Helios Bootloader to string
        /// </summary>
        /// <returns>The string equivalent of Helios Bootloader.</returns>
        public override string ToString()
        {
            // Prints the UID as eight hex digits, for example 0x0000ABCD.
            return string.Format(CultureInfo.InvariantCulture,
                                    "Helios Bootloader 0x{0:X8}", this.id);
        }

        #endregion
        #region IRebootClass

        /// <summary>
        /// Rebooting device in normal mode (for all device except helios, it is useless since 
        /// this device is the bootloader !
        /// </summary>
        public bool RebootInMode(RebootType type)
        {
            // The three normal-mode types are sent as their enum value minus one. Any other type
            // sends mode 0. Reordering RebootType would change the bytes sent to the device.
            if (((type == RebootType.HeliosNormalMode) || (type == RebootType.HeliosNormalModeBootloaderNotLaunched)
                    || (type == RebootType.HeliosNormalModeBootloaderNotLaunchedAndMemoryFreed)))
            {
                return HeliosBootloaderCommandsImpl.RebootInMode(this, (byte)((int)type - 1));
            }
            else
            {
                return HeliosBootloaderCommandsImpl.RebootInMode(this, 0);
            }
        }
        /// <summary>
        /// Rebooting device in normal mode (for all device except helios, it is useless since 
        /// this device is the bootloader !
        /// </summary>
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            // bLeaveIOHandleOpened is not read; this overload behaves exactly like the one above.
            if (((type == RebootType.HeliosNormalMode) || (type == RebootType.HeliosNormalModeBootloaderNotLaunched)
                    || (type == RebootType.HeliosNormalModeBootloaderNotLaunchedAndMemoryFreed)))
            {
                return HeliosBootloaderCommandsImpl.RebootInMode(this, (byte)((int)type - 1));
            }
            else
            {
                return HeliosBootloaderCommandsImpl.RebootInMode(this, 0);
            }
        }

        #endregion
        #region IHeliosBootloaderBaseClass

        /// <summary>
        /// Read checksum from the accessory
        /// </summary>
        /// <param name="startAddress">Address to read checksum the first time</param>
        /// <param name="size">Number of btyes to read checksum</param>
        /// <returns>The checksum read from the accessory.</returns>
        public HeliosFirmwareChecksum ReadChecksum(uint startAddress, uint size)
        {
            // The checksum covers size bytes starting at startAddress.
            return HeliosBootloaderCommandsImpl.ReadChecksum(this, startAddress, size);
        }

        /// <summary>
        /// Retrieves the version number & the targeted Product specilization of a *.Helios file
        /// </summary>
        /// <param name="info">FileInfo class object containing the full path of the *.Helios file</param>
        /// <param name="dllGeneration">Contains the generation of the managed DLL</param>
        /// <param name="imageInfos">Version number & product specialzation contained in the *.Helios</param>
        /// <returns>false if operations was not successful</returns>
        public bool RetrieveFWInfoFromHeliosFile(FileInfo info, uint dllGeneration, ref string imageInfos,
                                                            ref uint nbOfSteps)
        {
            // Reads only the file. The connected device is not used.
            return HeliosBootloaderCommandsImpl.GetInfoAboutHeliosFile(info, dllGeneration, ref imageInfos, ref nbOfSteps);
        }

        /// <summary>
        /// Retrieve DLL generation
        /// </summary>
        /// <returns>DLL Generation</returns>
        public uint RetrieveDLLGeneration(string targeteFwVersion, ushort deviceType)
        {
            // Reads the version again from the device. A zero device type means the read failed,
            // and the method then returns generation 0.
            HeliosFirmwareInfo fi = HeliosBootloaderCommandsImpl.GetVersion(this);
            if (fi._deviceType > 0)
            {
                // The deviceType argument is what gets matched in the list, not the type the
                // device just reported.
                return GetDLLGenerationFromFirmwareInformation(targeteFwVersion, "heliosHelper_generation", deviceType);
            }

            return 0;
        }

        private uint GetDLLGenerationFromFirmwareInformation(string fwVersion, string sTag, ushort accessoryType)
        {
            try
            {
                uint generation = 0;
                // The firmware exception list is an XML file. Each entry is matched on both
                // device_type and the exact fw_version string.
                using (Stream filePath = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument xmlFile = XDocument.Load(filePath);
                    // An entry that lacks device_type or fw_version, or has a non-numeric
                    // device_type, throws. The catch below turns that into 0.
                    var query = from firmware in xmlFile.Root.Elements()
                                where (Convert.ToUInt16(firmware.Element("device_type").Value) == accessoryType &&
                                       string.Equals((firmware.Element("fw_version").Value), fwVersion))
                                select firmware;
                    // No matching entry means generation 0. A missing tag on a match also ends up
                    // as 0 through the catch.
                    if (query.Count() == 0)
                    {
                        return generation;
                    }
                    // If several entries match, the first one in document order is used.
                    generation = Convert.ToUInt32(query.First().Element(sTag).Value);
                }
                return generation;
            }
            catch (Exception)
            {
                // Every failure, such as a missing file, bad XML or a bad number, reports
                // generation 0, the same value as "no match".
                return 0;
            }

        }
        #endregion
        #region IHeliosFirmwareClass
        /// <summary>
        /// Can tell if the download can be made early on.
        /// </summary>
        public bool CanDownloadFirmware(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // A .helios file is accepted even if it does not exist. Other extensions are accepted
            // only if the file exists, although DownloadFirmware rejects them anyway.
            if (file.Extension.Equals(".helios", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return file.Exists;
        }
        /// <summary>
        /// Perform the FW Upgrade using .Helios file 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dllGeneration">Contains the generation of the managed DLL</param>
        /// <param name="sHeliosSerial">Serial number of the Device to which the FWU to be performed </param>
        /// <param name="cb">DownloadProgress</param>
        /// <returns>false if operations was not successful</returns>
        public bool DownloadFirmware(FileInfo file, uint dllGeneration, string sHeliosSerial,
                                     DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep,
                                     int totalProgressSteps, uint nMaxStepsDuringFWUpdate)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (cb == null)
            {
                throw new ArgumentNullException("cb");
            }
            // dllGeneration is unsigned, so this only rejects 0. That is the value
            // RetrieveDLLGeneration returns on failure.
            if (dllGeneration <= 0)
            {
                throw new ArgumentOutOfRangeException("dllGeneration");
            }
            if (file.Extension.Equals(".helios", StringComparison.OrdinalIgnoreCase))
            {
                // currentPercentage and currentProgressStep are passed by ref so progress can
                // carry on across calls.
                return HeliosBootloaderCommandsImpl.DownloadFirmware(this, file, dllGeneration, sHeliosSerial, cb, ref currentPercentage, ref currentProgressStep, totalProgressSteps, nMaxStepsDuringFWUpdate);
            }
            // Files that are not .helios are rejected without contacting the device.
            return false; //filenamr param is not .helios 

        }
        /// <summary>
        /// Gets the version & other firmware information from the bootloader!
        /// </summary>
        /// <param name="paramVersion">paramVersion is the version in form of XX. E.g.: 11, is version 1.1.</param>
        /// <param name="paramRevision">paramRevision is the revision.</param>
        /// <param name="paramMinor_revision">paramMinor_revision is the minor revision.</param>
        /// <param name="paramDeviceType">paramDeviceType is the accessory type.</param>
        /// <param name="paramDeviceUniqueID">paramDeviceUniqueID is the unique identification number.</param>
        /// <returns>Returns the status of the command : false if error.</returns>
        public bool GetVersion(ref byte paramVersion, ref byte paramRevision, ref byte paramMinor_revision,
                               ref uint paramDeviceType, ref uint paramDeviceUniqueID)
        {
            HeliosFirmwareInfo fi = HeliosBootloaderCommandsImpl.GetVersion(this);
            // A device type of 0 is treated as a failed read. The ref arguments and the fields
            // keep their previous values.
            if (fi._deviceType != 0)
            {
                paramVersion = fi._version;
                paramRevision = fi._revision;
                paramMinor_revision = fi._minor_revision;
                paramDeviceType = fi._deviceType;
                paramDeviceUniqueID = fi._deviceUID;
                //update members/properties.
                version = fi._version;
                revision = fi._revision;
                minorRevision = fi._minor_revision;
                deviceType = fi._deviceType;
                id = fi._deviceUID;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Retrieve progress step details
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dllGeneration">Contains the generation of the managed DLL</param>
        /// <param name="actualState">Id of the step in progress</param>
        /// <param name="stateDetails">content at the step 'actualState' into the .helios file (can be an empty string if no 
        /// info are displayble</param>
        public bool RetrieveProgressStateDetails(FileInfo file, int dllGeneration, uint actualState, ref string stateDetails)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            // actualState is unsigned, so this only rejects 0. State ids start at 1.
            if (actualState <= 0)
            {
                throw new ArgumentNullException("actualStep");
            }
            // stateDetails must be null on entry. Any non-null value, even an empty string,
            // throws.
            if (stateDetails != null)
            {
                throw new ArgumentNullException("stepDetails");
            }

            //retrieve content of actualStep from .helios file
            if (file.Extension.Equals(".helios", StringComparison.OrdinalIgnoreCase))
            {
                // Reads the step description from the file only. The device is not involved.
                return HeliosBootloaderCommandsImpl.GetDetailsAboutCurrentStep(file, dllGeneration, actualState, ref stateDetails);
            }

            return false; //file namr was not made of .helios
        }

        #endregion
    }
}
