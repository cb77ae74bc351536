/*
 * Installs firmware on a receiver over WFU and answers which firmware versions the receiver may
 * take, using the firmware list XML read through Database. The install path reads the image, entry
 * point and CRC from an .iono file, moves the link from the WACP relay to the WFU relay (rebooting
 * the receiver when needed), checks an averaged battery reading, uploads, and then hands the link
 * back to WACP. The list queries build a version string from DM monitoring info, or from the WFU
 * status info given to the constructor, and match it and the device type against the XML entries.
 * Upload progress goes through DownloadFirmwareProgressCallback, which forwards only changed
 * reports to the callback stored for the current install.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Xml.Linq;

using System.Globalization;

using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.ProtoBuff;
using Norlebex.TelviTro.Platform.Globals;


using System.Windows.Interop;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices
{
/// <summary>
/// Firmware manager for one receiver that holds a WFU relay next to the base WACP relay;
/// InstallFirmwareOnReceiver stops or sidelines one relay before it relies on the other.
/// </summary>
public class DMDeviceFirmwareManager : DMDeviceBaseManager
{

#region Enum

/// <summary>
/// Byte-backed codes for a receiver battery reading, so a raw status byte maps onto it by a cast;
/// the two Allowed values bound the accepted band and the values from 250 up name why a reading
/// cannot be used.
/// </summary>
public enum BatteryStatus : byte     // PRQA S sm10213 //The battery status enum had been moved from FWUtil code and this changes  can be neglected
        {
            BatteryLow = 0,                         // Battery Low: NOK
            MinBatteryAllowedUpgrade = 100,         // Battery OK
            MaxBatteryAllowedUpgrade = 249,         // Battery OK
            BatteryDefect = 250,                    // Hardware Defect mostly damaged battery: NOK
            BatteryStatusUnknown = 251,             // Rechargeable Storage System status not available: NOK
            FeatureNotSupported = 252               // The version of bootloader used a PTU do not support this feature: NOK 
    }

#endregion

#region "Private properties"

        /// <summary>
        /// Relay for a WFU communication
        /// </summary>
        protected WFURelay RelayWFU { get; set; }

        /// <summary>
        /// Callback of the install in progress; it is set just before the upload and read by
        /// DownloadFirmwareProgressCallback, which does nothing while it is null.
        /// </summary>
        private Globals.Globals.InstallFirmwareProgressCallback CallBackProcedure { get; set; }
        /// <summary>
        /// Last message and percentage forwarded to the callback; they stay on the instance, so a
        /// report equal to the previous one is dropped, also across installs.
        /// </summary>
        private string ProgressMessage { get; set; }
        private uint ProgressPct { get; set; }

#endregion

#region "Constructor"

        /// <summary>
        /// The same StatusInfo goes to the base and into _recvStatusInfoInWFU, which the WFU-side
        /// list queries and the GetAlias fallback read; with a null info those queries return null.
        /// </summary>
        public DMDeviceFirmwareManager(WACPRelay relayWACP, WFURelay relayWFU, uint receiverID, StatusInfo info)
            : base(relayWACP, receiverID, info)
        {
            this.RelayWFU = relayWFU;
            _recvStatusInfoInWFU = info;
        }

#endregion


#region "Public methods"


        /// <summary>
        /// Runs the install in a fixed order and throws InstallFirmwareException with a Failure
        /// code at the first step that fails, leaving the relays as that step left them. When
        /// deviceIsAlreadyInWFUMode is true, relayDevice must be non-null because its Type picks
        /// the path. targetedROM selects the .iono file, decides whether FixPMLClockInWFU runs, and
        /// is passed on to Upgrade.
        /// </summary>
        public void InstallFirmwareOnReceiver(string targetedFW, string targetedROM, Globals.Globals.InstallFirmwareProgressCallback progressCallback, bool deviceIsAlreadyInWFUMode, IElrotoDevice relayDevice)
        {
            bool bResult = false;
            // Retry budget of every loop here: a loop stops at its first true result, exceptions
            // inside are swallowed, and a failure only shows as false after all 20 tries.
            const int MAX_RETRY = 20;

            // if wacpRelay is null, a call to this method was done without registering.
            if (RelayWACP == null)
                throw new InstallFirmwareException(InstallFirmwareException.Failure.NotInitialized);

            if (RelayWFU == null)
                throw new InstallFirmwareException(InstallFirmwareException.Failure.RelayWFUNotInitialized);

            // Check inputs
            if (string.IsNullOrEmpty(targetedFW))
                throw new InstallFirmwareException(InstallFirmwareException.Failure.ParameterError);

            // ==========================================================
            // get ionofile area/data from /FIRMWARES/FWxxx/firwmare.iono
            // ==========================================================
            byte[] binary;
            uint startaddress;
            uint checksum;
            // The image is read before the receiver is touched, so an absent package or .iono file
            // fails with MissingData while the device still runs over WACP.
            if (!GetIonoFileInfo(targetedFW, targetedROM, out binary, out startaddress, out checksum))
                throw new InstallFirmwareException(InstallFirmwareException.Failure.MissingData);

            ///////////////////////////////////////////////////////////////////////////
            /////// enter into WFU Mode (= disconnect/reboot so that the device enter into BL Mode)
            if (deviceIsAlreadyInWFUMode == false)
            {
                for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                {
                    try
                    {
                        // RebootAndSwitch makes up to 10 attempts itself, so this loop can send up
                        // to 200 reboot requests in all.
                        bResult = RebootAndSwitch();
                    }
                    catch
                    {
                        //could not RebootAndSwitch
                    }
                }
                if (bResult == false)
                    throw new InstallFirmwareException(InstallFirmwareException.Failure.RebootNotFinished);

                // On this path the results of this Stop and of the following Start are not
                // checked; only the reboot result gates the install here.
                RelayWACP.Stop();

                // We do not need to wait to have WFU mode as WACP sleep time is defined to 1.2 seconds
                //************************************************************
                // Start WFU relay 
                //************************************************************
                RelayWFU.Start();
                if (string.Compare(targetedROM, "0.2.1.1") == 0)
                {
                    bResult = false;
                    for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                    {
                        try
                        {
                            bResult = RelayWFU.FixPMLClockInWFU();
                        }
                        catch
                        {
                            // The pause grows with the attempt number: 0, 20, 40 ms and so on, up
                            // to 380 ms before the last try. A plain false result retries at once
                            // without pausing.
                            Thread.Sleep(20 * i);
                        }
                    }
                    if (bResult == false)
                        throw new InstallFirmwareException(InstallFirmwareException.Failure.FixPMLClockFailed);
                }
            }
            else
            {
                /////// If the receiver is already in WFU mode
                if (relayDevice.Type == ElrotoDeviceType.BadenBaden || relayDevice.Type == ElrotoDeviceType.BadenBaden2 || relayDevice.Type == ElrotoDeviceType.BB2RtePlus ||  relayDevice.Type == ElrotoDeviceType.BB12    )  // BB2 UP special case, WACP relay is not running on BTE
                {
                     // The result of the remote start loop is not itself tested before going on;
                     // the next gate is the status read after FixPMLClockInWFU.
                     if (!RelayWFU.IsRelayStarted())
                     {
                        bResult = false;
                        for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                        {
                            try
                            {
                                bResult = RelayWFU.StartWFURemote();
                            }
                            catch
                            {
                                //StartWFURemote failed, try again
                            }
                        }
                     }
                     else
                     {
                        // With WFU already running, ForcesRelayStatus(false) marks the WACP relay
                        // as not running instead of calling Stop on it.
                        RelayWACP.ForcesRelayStatus(false);
                        bResult =  true;
                     }
                }
                else
                {
                    // Stop WACP relay
                    bResult = false;
                    // The result of stopping WACP is overwritten by the WFU start that follows, so
                    // only the WFU start decides whether the install continues.
                    for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                    {
                        try
                        {
                            bResult = RelayWACP.Stop();
                        }
                        catch
                        {
                            //Stopping WACPRelay not successful, try again
                        }
                    }
                    //************************************************************
                    // Start WFU relay 
                    //************************************************************
                    bResult = false;
                    for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                    {
                        try
                        {
                            bResult = RelayWFU.Start();
                        }
                        catch
                        {
                            //Starting WFU Relay not successful, try again
                        }
                    }
                    // Settle time after the WFU start; it is taken whether or not the start
                    // succeeded, before the result is tested.
                    Thread.Sleep(250); 
                    if (bResult == false)
                        throw new InstallFirmwareException(InstallFirmwareException.Failure.RelayWFUFailedToStart);
                }
                
                // Same ROM-specific step as in the reboot path, run for both relay device
                // branches.
                if (string.Compare(targetedROM, "0.2.1.1") == 0)
                {
                    bResult = false;
                    for (int i = 0; i < MAX_RETRY && !bResult; ++i)
                    {
                        try
                        {
                            bResult = RelayWFU.FixPMLClockInWFU();
                        }
                        catch
                        {
                            Thread.Sleep(20 * i);
                        }
                    }
                    if (bResult == false)
                        throw new InstallFirmwareException(InstallFirmwareException.Failure.FixPMLClockFailed);
                }

            }

            //////////////////////////////////////////////////////////
            // Check WFU: Start Information
            // Send START_INFORMATION request
            StatusInfo statusInfo = this.DetectWFUReceiverForFirmwareInstall();
            // DetectWFUReceiverForFirmwareInstall polls for a few seconds; null means the last
            // poll gave no status or the polling threw.
            if (statusInfo == null)
                throw new InstallFirmwareException(InstallFirmwareException.Failure.StartInfo);

            //Verify battery level of connected receiver
            if (statusInfo.BatteryState < 5)
                throw new InstallFirmwareException(InstallFirmwareException.Failure.BatteryLevel);


            // ==========================================================
            // Upgrade the firmware
            // ==========================================================
            CallBackProcedure = progressCallback;
            // The callback is stored first so the progress wrapper passed to Upgrade can reach it.
            // Every exception from Upgrade becomes UpgradeFirmwareFailed, and the relays then stay
            // in WFU mode.
            try
            {
                RelayWFU.Upgrade(binary, startaddress, checksum, targetedROM, this.DownloadFirmwareProgressCallback);
            }
            catch
            {
                throw new InstallFirmwareException(InstallFirmwareException.Failure.UpgradeFirmwareFailed);
            }

            // Two-second wait after the upload before the WFU relay is stopped.
            Thread.Sleep(2000);
            //************************************************************
            // Stop WFU relay 
            //************************************************************
            bResult = false;
            // WFU must stop before WACP is restarted; after 20 failed stops the install throws and
            // WACP stays down.
            for (int i = 0; i < MAX_RETRY && !bResult; ++i)
            {
                try
                {
                    bResult = RelayWFU.Stop();
                }
                catch
                {
                    //Stopping WFURelay not successful, try again
                }
            }
            if (bResult == false)
                throw new InstallFirmwareException(InstallFirmwareException.Failure.RelayWFUFailedToStop);

            // Short pause between stopping WFU and starting WACP.
            Thread.Sleep(250);

            bResult = false;
            // Last step: WACP is brought back with up to 20 tries, and RelayWACPFailedToStart is
            // thrown if none succeeds.
            for (int i = 0; i < MAX_RETRY && !bResult; ++i)
            {
                try
                {
                    bResult = RelayWACP.Start();
                }
                catch
                {
                    //Starting WACPRelay not successful, try again
                }
            }
            if (bResult == false)
            {
                throw new InstallFirmwareException(InstallFirmwareException.Failure.RelayWACPFailedToStart);
            }
        }


        /// <summary>
        /// GetFirmwaresSupportedForDMUpgrade
        /// </summary>
        /// <returns> Firmware list or null </returns>
        public string[] GetFirmwaresSupportedForDMUpgrade()
        {
            // Both DM monitoring infos must be present, otherwise null. It returns null when no
            // valid entry exists for the device type or on any exception, such as an unreadable
            // file, a missing element or a non-numeric device_type, and an empty array when
            // entries exist but none matches.
            try
            {
                MonitoringInfos dmInfo = DMReceiverInfos;
                ExtMonitoringInfos dmExtInfo = null;
    
                if (dmInfo != null)
                    {
                        dmExtInfo = DMReceiverExtInfos;
                                if (dmExtInfo == null)
                                    return null;
                    }
                    else
                        return null;

                    byte[] versionsB = BitConverter.GetBytes(dmExtInfo.ChipVersion);
                    // Reverse MSB LSB                
                
                    byte ROMVersionMSB = versionsB != null && versionsB.Length > 3 ? versionsB[3] : Convert.ToByte(0);
                    byte ROMVersionNST = versionsB != null && versionsB.Length > 2 ? versionsB[2] : Convert.ToByte(0);
                    byte ROMVersionNSB = versionsB != null && versionsB.Length > 1 ? versionsB[1] : Convert.ToByte(0);
                    byte ROMVersionLSB = versionsB != null && versionsB.Length > 0 ? versionsB[0] : Convert.ToByte(0);

                    //Version to string 
                    string sROMVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ROMVersionMSB, ROMVersionNST, ROMVersionNSB, ROMVersionLSB);
                        
                    using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                    {
                        XDocument firmwaresToExcluded = XDocument.Load(stream);

                        // The query is lazy, so Count() and the foreach below each run the filter
                        // again over the loaded document.
                        IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                    where Convert.ToUInt16(query.Element("device_type").Value) == dmInfo.DeviceType && String.Equals(query.Element("status").Value, "valid") 
                                                                    select query;

                        if (elementsForDevice.Count() == 0)
                            return null;
    
                        IList<string> firmwares = new List<string>();
                        // A fw_version is added once per matching hw_version element, so an entry
                        // that lists the same hw_version twice yields it twice.
                        foreach (XElement element in elementsForDevice)
                        {
                            // Check the ROM version provided by DM  and the HW version into the XML file
                            foreach (XElement xhwVersion in element.Elements("hw_version"))
                            {
                                //Ex: DM tool reading = 3.2.5.0  and XML version = 3.2.5.0
                                if (xhwVersion.Value.CompareTo(sROMVersion) == 0)
                                {
                                    // firmware == xhwVersion
                                    firmwares.Add(element.Element("fw_version").Value);
                                }
                            }
                        }
                        return firmwares.ToArray();
                    }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// GetFirmwaresSupportedForDMDowngrade
        /// </summary>
        /// <returns> Firmware list or null </returns>
        public string[] GetFirmwaresSupportedForDMDowngrade()
        {
            try
            {
                // Works from the WFU status info instead of the DM infos, so it answers even when
                // no DM monitoring data exists.
                if (_recvStatusInfoInWFU == null)
                    return null;
    
                // extract device type
                byte[] hardwareVersion = BitConverter.GetBytes(_recvStatusInfoInWFU.ROMType);
                byte[] dmVersion = BitConverter.GetBytes(_recvStatusInfoInWFU.ROMVersion);

                byte ROMTypeMSB = hardwareVersion != null && hardwareVersion.Length > 1 ? hardwareVersion[1] : Convert.ToByte(0);
                byte ROMTypeLSB = hardwareVersion != null && hardwareVersion.Length > 0 ? hardwareVersion[0] : Convert.ToByte(0);

                byte ROMVersionMSB = dmVersion != null && dmVersion.Length > 1 ? dmVersion[1] : Convert.ToByte(0);
                byte ROMVersionLSB = dmVersion != null && dmVersion.Length > 0 ? dmVersion[0] : Convert.ToByte(0);

                //Version to string 
                string sROMVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ROMTypeMSB, ROMTypeLSB, ROMVersionMSB, ROMVersionLSB);

                // From here the XML lookup is the same as for the upgrade list, keyed on this
                // device type.
                ushort deviceType = _recvStatusInfoInWFU.DeviceType;

                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);

                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                where Convert.ToUInt16(query.Element("device_type").Value) == deviceType && String.Equals(query.Element("status").Value, "valid") 
                                                                select query;

                    if (elementsForDevice.Count() == 0)
                        return null;
    
                    IList<string> firmwares = new List<string>();
                    foreach (XElement element in elementsForDevice)
                    {
                        // Check the ROM version provided by DM  and the HW version into the XML file
                        foreach (XElement xhwVersion in element.Elements("hw_version"))
                        {
                            //Ex: DM tool reading = 3.2.5.0  and XML version = 3.2.5.0
                            if (xhwVersion.Value.CompareTo(sROMVersion) == 0)
                            {
                                // firmware == xhwVersion
                                firmwares.Add(element.Element("fw_version").Value);
                            }
                        }
                    }
                    return firmwares.ToArray(); 
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// GetFirmwaresSupported
        /// </summary>
        /// <returns> Firmware list or null </returns>
        public string[] GetFirmwaresSupported(ref bool bObsolete)
        {
            // The flag is cleared first, so every early null return leaves it false.
            bObsolete = false;
            try
            {
                MonitoringInfos dmInfo = DMReceiverInfos;
                ExtMonitoringInfos dmExtInfo = null;

                // Same DM version string as the upgrade list, plus a hardware version string that
                // narrows the result.
                if (dmInfo != null)
                {
                    dmExtInfo = DMReceiverExtInfos;
                            if (dmExtInfo == null)
                                return null;
                }
                else
                    return null;

                // extract device type
                byte[] versionsB = BitConverter.GetBytes(dmExtInfo.ChipVersion);

                // Reverse MSB LSB                
                byte ROMVersionMSB = versionsB != null && versionsB.Length > 3 ? versionsB[3] : Convert.ToByte(0);
                byte ROMVersionNST = versionsB != null && versionsB.Length > 2 ? versionsB[2] : Convert.ToByte(0);
                byte ROMVersionNSB = versionsB != null && versionsB.Length > 1 ? versionsB[1] : Convert.ToByte(0);
                byte ROMVersionLSB = versionsB != null && versionsB.Length > 0 ? versionsB[0] : Convert.ToByte(0);

                //Version to string 
                string sROMVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ROMVersionMSB, ROMVersionNST, ROMVersionNSB, ROMVersionLSB);

                // hardware revision and device version
                // Use the full Int8 value: high nibble is the major, low nibble the minor version

                byte bHardwareVersionInt8 = (byte)dmExtInfo.HardwareVersion;
                // Example: HardwareVersion 0x12 gives "1.2", and 0xA3 gives "10.3"; only the low
                // byte of HardwareVersion is used.
                byte HardwareRevisionMajorMSB = (byte)(bHardwareVersionInt8 >> 4);
                byte HardwareRevisionMajorLSB = (byte)(bHardwareVersionInt8 & 0x0F);

                string sHardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", HardwareRevisionMajorMSB, HardwareRevisionMajorLSB);
                ushort deviceType = dmInfo.DeviceType;

                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);

                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                where Convert.ToUInt16(query.Element("device_type").Value) == deviceType && String.Equals(query.Element("status").Value, "valid")
                                                                select query;

                    if (elementsForDevice.Count() == 0)
                        return null;
    
                    // ROM matches, hardware matches and their intersection are kept apart; the
                    // hardware list only filters the ROM list.
                    IList<string> firmwaresROM = new List<string>();
                    IList<string> firmwaresHW = new List<string>();
                    IList<string> firmwaresInter = new List<string>();

                    // Check the ROM version provided by DM  and the HW version into the XML file
                    foreach (XElement element in elementsForDevice)
                    {
                        foreach (XElement xhwVersion in element.Elements("hw_version"))
                        {
                            //Ex: DM tool reading = 3.2.5.0  and XML version = 3.2.5.0
                            if (xhwVersion.Value.CompareTo(sROMVersion) == 0)
                            {
                                // firmware == xhwVersion
                                firmwaresROM.Add(element.Element("fw_version").Value);
                            }
                        }
                    }

                    // Check  HardwareVersion is provided by DM  and the HW version into the XML file
                    foreach (XElement element in elementsForDevice)
                    {
                        // Same test as for hw_version, but on hw_device_version against the
                        // "major.minor" string.
                        foreach (XElement xhwDevVersion in element.Elements("hw_device_version"))
                        {
                            //Ex: DM tool reading = 1.2  and XML version = 1.2
                            if (xhwDevVersion.Value.CompareTo(sHardwareVersion) == 0)
                            {
                                // firmware == xhwHWVersion  
                                firmwaresHW.Add(element.Element("fw_version").Value);
                            }
                        }
                    }

                    // If HW support list is empty then consider the complete ROM 
                    if (firmwaresHW.Count == 0)
                    {
                        // When no entry lists this hardware version, all ROM matches are returned;
                        // firmwaresInter then refers to the same list as firmwaresROM.
                        firmwaresInter = firmwaresROM;  // no restriction
                    }
                    else
                    {
                        // Check intersection
                        foreach (string firmR in firmwaresROM)
                        {
                            // The intersection keeps the order of firmwaresROM and any duplicates
                            // in it.
                            if (firmwaresHW.Contains(firmR))
                            {
                                firmwaresInter.Add(firmR);
                            }
                        }
                    }
                    // Check Obsolete
                    try
                    {
                        // all versions are higher (than current ), the current is OBSOLETE  
                        bObsolete = true;
                        // Obsolete stays true only when CompareVersionWith returns a negative
                        // value for every fw_version of the valid entries; the first non-negative
                        // result clears it and leaves both loops. With no fw_version elements at
                        // all it stays true.
                        foreach (XElement element in elementsForDevice)
                        {
                            foreach (XElement xffVersion in element.Elements("fw_version"))
                            {
                                int icmp = CompareVersionWith(xffVersion.Value);
                                bObsolete = icmp < 0 ;     // current FW present in the delivery => not Obsolete
                                if (bObsolete == false)
                                {
                                    break;
                                }

                            }
                            if (bObsolete == false) // PRQA S 3201
                                break;
                        }
                    }
                    catch
                    {
                        // If a comparison throws, the receiver is reported as not obsolete and the
                        // list is still returned.
                        bObsolete = false;
                    }

                    return firmwaresInter.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string[] GetFirmwaresSupported()
        {
            // The flag is discarded; its start value does not matter because the overload clears
            // it first.
            bool dummy = true;
            return GetFirmwaresSupported(ref dummy);
        }

        /// <summary>
        /// Get Calling Application Status Obsolescence
        /// </summary>
        public bool GetCallingApplicationObsolescenceStatus()
        {
            // The start value true is overwritten at once by the overload, so the result is false
            // whenever the overload returns early, for example without DM monitoring info.
            bool isCurrentCallingAppOBSOLETE = true;
            GetFirmwaresSupported(ref isCurrentCallingAppOBSOLETE);
            return isCurrentCallingAppOBSOLETE ;
        }


        public string GetFirmwareInformationTitle(string fwVersion, ushort rxType)
        {
            // Both public getters read the same XML entry, which is chosen by device type and
            // exact fw_version, and differ only in the tag.
            return GetFirmwareInformation(fwVersion, "titleInfo", rxType);
        }

        public string GetFirmwareInformationText(string fwVersion, ushort rxType)
        {
            return GetFirmwareInformation(fwVersion, "textInfo", rxType);
        }

        /// <summary>
        /// GetFirmwareInformation
        /// </summary>
        /// <returns> Value of the requested tag for the firmware or null</returns>
        private string GetFirmwareInformation(string fwVersion, string sTag, ushort rxType)
        {
            // Matches device_type numerically and fw_version exactly, whatever the status, and
            // reads the tag of the first match. An absent tag makes Value throw, which ends in the
            // catch and yields null, as do an unreadable file and a non-numeric device_type.
            try
            {
                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);
                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                where Convert.ToUInt16(query.Element("device_type").Value) == rxType &&
                                                                        String.Equals(query.Element("fw_version").Value, fwVersion)
                                                                select query;

                    if (elementsForDevice.Count() == 0)
                        return null;

                    return elementsForDevice.First().Element(sTag).Value;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// GetFirmwaresSupportedInWFU
        /// This method is used to get the firmware list in WFU.
        /// </summary>
        public string[] GetFirmwaresSupportedInWFU()
        {
            try
            {
                if (_recvStatusInfoInWFU == null)
                    return null;
    
                // extract device type
                byte[] versionsH = BitConverter.GetBytes(_recvStatusInfoInWFU.ROMType);
                byte[] versionsV = BitConverter.GetBytes(_recvStatusInfoInWFU.ROMVersion);

                byte ROMTypeMSB = versionsH != null && versionsH.Length > 1 ? versionsH[1] : Convert.ToByte(0);
                byte ROMTypeLSB = versionsH != null && versionsH.Length > 0 ? versionsH[0] : Convert.ToByte(0);

                byte ROMVersionMSB = versionsV != null && versionsV.Length > 1 ? versionsV[1] : Convert.ToByte(0);
                byte ROMVersionLSB = versionsV != null && versionsV.Length > 0 ? versionsV[0] : Convert.ToByte(0);

                //Version to string 
                string sROMVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ROMTypeMSB, ROMTypeLSB, ROMVersionMSB, ROMVersionLSB);

                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);

                    // Entries are matched on the WFU status device type and a valid status, then
                    // on hw_version against that string.
                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                where Convert.ToUInt16(query.Element("device_type").Value) == _recvStatusInfoInWFU.DeviceType && String.Equals(query.Element("status").Value, "valid")
                                                                select query;

                    if (elementsForDevice.Count() == 0)
                        return null;
    
                    IList<string> firmwares = new List<string>();
                    foreach (XElement element in elementsForDevice)
                    {
                        // Check the ROM version provided by WFU  and the HW version into the XML file
                        foreach (XElement xhwVersion in element.Elements("hw_version"))
                        {
                            //Ex: WFU reading = 3.2.5.0  and XML version = 3.2.5.0
                            if (xhwVersion.Value.CompareTo(sROMVersion) == 0)
                            {
                                // firmware == xhwVersion
                                firmwares.Add(element.Element("fw_version").Value);
                            }
                        }
                    }
                    return firmwares.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        public string GetFirmwareStatus()
        {
            // It returns three kinds of result: an empty string without DM info, "not listed" when
            // no entry matches, and null on any exception.
            try
            {

                MonitoringInfos dmInfo = DMReceiverInfos;
                if (dmInfo == null)
                    return string.Empty;

                // Device type is matched as text formatted with {0:D}, so a device_type of "12"
                // matches 12 but "012" does not. The firmware is matched by CompareVersionWith
                // returning 0, and entries of any status count.
                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);

                    // Select on dmInfo.DeviceType as XML field "Device"
                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                where query.Element("device_type").Value == string.Format(CultureInfo.InvariantCulture,"{0:D}", dmInfo.DeviceType) && CompareVersionWith(query.Element("fw_version").Value) == 0
                                                                select query;

                    if (elementsForDevice.Count() == 0)
                        return "not listed";

                    // Status text of the first matching entry, e.g. "valid"; a missing status
                    // element throws and gives null.
                    return elementsForDevice.First().Element("status").Value;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Reboot the Receiver and after UpgradeToWFU
        /// </summary>
        /// <returns></returns>
        public bool RebootAndSwitch()
        {
            // AckRequest and TransportChannel are set before the first attempt and stay set
            // afterwards. The call sits in the for-loop increment, so the empty body runs before
            // each call and up to 10 calls are made. An exception stops the remaining attempts and
            // returns false.
            try
            {
                int nRetryOnError = 0;
                bool rebootResult = false;

                RelayWACP.AckRequest = true;
                RelayWACP.TransportChannel = WacpTransportChannel.ElrotoCommunicationLayer;
                for (; nRetryOnError < 10 && !rebootResult; rebootResult = RelayWACP.RebootAndSwitch(), nRetryOnError++) 
                {
                    //Rebootandswitch  not successful, try again
                }

                return rebootResult;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes up to 10 GetStatusInfo calls with no pause between them and returns true at the
        /// first non-null status; an exception ends it with false.
        /// </summary>
        public bool DetectWFUReceiver()
        {
            try
            {
                int nRetryOnError = 0;
                bool statusRead = false;
                
                for (; nRetryOnError < 10 && !statusRead; statusRead = (RelayWFU.GetStatusInfo() != null), nRetryOnError++)
                {
                    //Get statusinfor not successful, try again
                }

                return statusRead;
            
            }
            catch (Exception)
            {
                return false;
            }
        }

        public StatusInfo DetectWFUReceiverForFirmwareInstall()
        {
            // Waits for the bootloader and polls its status at 100 ms steps, averaging
            // BatteryState over up to 10 readings, and returns the last polled status with the
            // average written into it.
            StatusInfo result = null;

            try
            {
                int battery = 0 ;
                int readBatStatus = 0;

                int count = 0;

                //Wait for the system to be booted
                Thread.Sleep(500) ;
                // The loop ends after 30 polls or 10 averaged readings. When every poll answers,
                // polls 0 to 7 are skipped, polls 8 to 17 are averaged, and it ends after 18
                // polls, about 500 + 1800 ms.
                while(count < 30 && readBatStatus < 10 )
                {
                    result = RelayWFU.GetStatusInfo();  // PRQA S sm4040
                    // A null reading is not counted, so fewer than 10 readings may be averaged
                    // before 30 polls run out.
                    if ( result != null && count > 7 ) // skip the first readings before averaging the battery status
                    {
                        battery += result.BatteryState;
                        readBatStatus++;
                    }
                    count++;
                    Thread.Sleep(100);
                }

                if (readBatStatus > 0 )
                {
                    // Integer average: readings summing to 1003 over 10 give 100. The value is
                    // written into the status of the last poll.
                    result.BatteryState = (byte)(battery / readBatStatus);
                }

                return result;
            }
            catch 
            {
                // On an exception the latest status is returned as it stands, without the average.
                return result;
            }
        }

        #endregion

        #region "Private methods"

        private bool GetIonoFileInfo(string targetedFW, string targetedROM, out byte[] binary, out uint startAddress, out uint checkSum)
        {
            binary = null;
            startAddress = 0;
            checkSum = 0;

            // The package path is built from the alias and the version, e.g. alias 12 and
            // targetedFW "1.4.0" give FIRMWARES/FW12/FW12-1.4.0, which is extracted before the
            // folder is looked up.
            try
            {   
                // Target FW
                string zipFilePath = string.Format(@"FIRMWARES/FW{0}/FW{0}-{1}", GetAlias(targetedFW), targetedFW);

                // Iono Firmware
                Database.ExtractToTemporaryFolder(zipFilePath);
                // The extracted folder mirrors the package path under Database_ExtractFolder, with
                // '/' turned into the platform separator.
                string folderPath = System.IO.Path.Combine(Database.Database_ExtractFolder, zipFilePath.Replace('/', System.IO.Path.DirectorySeparatorChar));

                // Target ROM
                string fileName = string.Format("*.{0}.iono", targetedROM);

                // Binary extraction
                if (!Directory.Exists(folderPath))
                    return false;

                DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);

                // Among files named "*.<ROM>.iono", e.g. "*.0.2.1.1.iono", the most recently
                // written one is used; an empty match throws and returns false through the catch.
                var fileInfos = from f in directoryInfo.GetFiles(fileName) orderby f.LastWriteTime descending select f;
                var fileInfo = fileInfos.First();

                if (fileInfo == null)
                    return false;

                IonoFileManager ionoFile = IonoFileManager.GetInstance(fileInfo.FullName);
                // The image, its entry point and its CRC all come from the metadata, so each of
                // these parts must be present.
                if (ionoFile == null || ionoFile.Metadata == null || ionoFile.Metadata.infos == null || ionoFile.Metadata.code == null)
                    return false;

                binary = ionoFile.Metadata.code.code;
                // The entry point is offset by 0xC00000: an entry point of 0x100 gives 0xC00100.
                startAddress = 0xC00000 + ionoFile.Metadata.infos.firmware_entry_point;
                checkSum = ionoFile.Metadata.infos.firmware_crc;

                return true;
            }
            catch (Exception)
            {
                // Outputs are only filled after every check passes, so on false the image stays
                // null and both numbers stay 0.
                return false;
            }
        }

        private ushort GetAlias(string targetedFW)
        {
            // DM monitoring info is preferred; the WFU status info is used only when it is absent,
            // and 0 is returned when both are absent.
            MonitoringInfos dmInfo = DMReceiverInfos;
            ushort alias;
            if (dmInfo != null)
                {

                    using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                    {
                        XDocument firmwaresToExcluded = XDocument.Load(stream);

                        IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                                        where Convert.ToUInt16(query.Element("device_type").Value) == dmInfo.DeviceType
                                                                                    && targetedFW == query.Element("fw_version").Value
                                                                        select query;
                        // Entries of any status are read; the first one with an alias_fw that
                        // parses to a positive number wins, and a missing or unparsable alias_fw
                        // counts as 0.
                        alias = 0;
                        foreach (XElement element in elementsForDevice)
                        {
                            try
                            {
                                alias = Convert.ToUInt16(element.Element("alias_fw").Value, CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                alias = 0;
                            }

                            if (alias > 0)
                                break;
                        }
                        // Without an alias the device type itself names the folder, e.g. device
                        // type 12 gives FW12.
                        if (alias == 0)
                            alias = dmInfo.DeviceType;

                        return alias;
                    }
            }
            else if (_recvStatusInfoInWFU != null)
            {
                // Same lookup as above, keyed on the device type from the WFU status info.
                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    XDocument firmwaresToExcluded = XDocument.Load(stream);
                    IEnumerable<XElement> elementsForDevice = from query in firmwaresToExcluded.Root.Elements()
                                                              where Convert.ToUInt16(query.Element("device_type").Value) == _recvStatusInfoInWFU.DeviceType &&
                                                                        targetedFW == query.Element("fw_version").Value
                                                              select query;
                    alias = 0;
                    foreach (XElement element in elementsForDevice)
                    {
                        try
                        {
                            alias = Convert.ToUInt16(element.Element("alias_fw").Value, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            alias = 0;
                        }

                        if (alias > 0)
                            break;
                    }
                    if (alias == 0)
                        alias = _recvStatusInfoInWFU.DeviceType;

                    return alias;

                }
            }
            else
            {
                // With no info at all the alias is 0, so the package path becomes
                // FIRMWARES/FW0/...
                return 0;
            }
        }

        /// <summary>
        /// Progress wrapper passed to Upgrade: a report reaches the stored callback only when its
        /// message or percentage differs from the last one forwarded, so repeated identical reports
        /// are dropped.
        /// </summary>
        private void DownloadFirmwareProgressCallback(uint actualProgressPercentage, string message)
        {
            if (CallBackProcedure != null)
            {
                if (message != ProgressMessage || actualProgressPercentage != ProgressPct)
                {
                    ProgressMessage = message;
                    ProgressPct = actualProgressPercentage;
                    CallBackProcedure(actualProgressPercentage, message);
                }
            }
        }


        #endregion

    }
}
