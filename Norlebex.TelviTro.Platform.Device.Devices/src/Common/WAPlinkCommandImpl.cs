/*
 * Wraps each WAPlink command as a write of one request report to dev.HidDevice followed by a read
 * and parse of the matching confirmation report, turning the outcome into a bool, a value, or
 * null. Every method takes the WAPlinkBaseDevice to use; requests are addressed with dev.Id, and
 * most confirmations are checked with dev.CrcCheck. Each write must be followed by its own read
 * before the next request goes out, so calls on one device must not interleave. Multi-item reads,
 * log paging, and the license transfer and sync polling repeat this pair in loops. WriteData adds
 * a read-and-resend retry loop, and several methods pause with Thread.Sleep between steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    /// <summary>
    /// Keeps no per-device state: everything device-specific lives on the dev argument, and the
    /// only shared values are the static timing and retry constants below.
    /// </summary>
    internal static class WAPlinkCommandImpl
    {
        /// <summary>
        /// Upper bound of the WriteData retry counters; since the loops run from 0 to this value
        /// inclusive, 6 gives seven passes, with pauses of 0, 25, 50 up to 150 ms, 525 ms of sleep
        /// in all.
        /// </summary>
        private static byte NB_OF_RETRIALS = 6;
        /// <summary>
        /// Polling window for TransferRogerLicense, measured from the first confirmation; with a
        /// 2000 ms pause before each poll this allows about 90 polls.
        /// </summary>
        private static double MAX_DELAY_FOR_LICENSE_TRANSFER_MS = 180000.0; // 3 minutes

        /// <summary>
        /// Polling window for SyncADevice, measured from the first confirmation; at 2000 ms per
        /// poll this allows about seven polls.
        /// </summary>
        private static double MAX_DELAY_FOR_SYNCHRONIZATION_MS = 15000.0; // 15 seconds

        /// <summary>
        /// Pause in GetAccessoryInfo between the write and the read, applied only for the OpusBte
        /// and VenusBte device types.
        /// </summary>
        private static int DELAY_BEFORE_GET_ACCESSORY_INFO_CFM_READ = 2000; // mili seconds

        /// <summary>
        /// Returns the accessory info parsed from the confirmation, or null when the write fails,
        /// nothing is read, or the confirmation is an error or invalid; it may also patch
        /// VersionDev before returning.
        /// </summary>
        public static AccessoryInfo GetAccessoryInfo(WAPlinkBaseDevice dev)
        {
            // Built with id 0 rather than dev.Id, unlike every other request in this class, and
            // its confirmation is parsed without the dev.CrcCheck argument that most other reads
            // pass.
            AccessoryInfoReq req = new AccessoryInfoReq(dev.HidDevice, 0);

            // Write Request
            if (!dev.HidDevice.Write(req.GetReportData()))
            {
                // No read is attempted when the write fails, so no stale confirmation is consumed
                // here.
                return null;
            }
            if (dev.Type == ElrotoDeviceType.OpusBte || dev.Type == ElrotoDeviceType.VenusBte)
            {
                // Because in Execute Firmware mode, in case of Opus BTE & Venus BTE, need sometime to flush the buffer 
                Thread.Sleep(DELAY_BEFORE_GET_ACCESSORY_INFO_CFM_READ);
            }
            // Read Confirmation
            byte[] rep = dev.HidDevice.Read();
            // A null read is caught here, before the confirmation constructor sees it.
            if (rep == null)
            {
                return null;
            }
            AccessoryInfoCfm cfm = new AccessoryInfoCfm(rep);

            // Errors and invalid frames both give null, so a caller cannot tell a rejected request
            // from a bad frame.
            if (cfm == null || cfm.IsError || !cfm.IsValid)
                return null;

            AccessoryInfo info = cfm.GetAccessoryInfo();
            // Get the accessory info from the confirmation
            if (info != null)
            {
                // For device types 0x45 and 0x47 with major version 4 and intermediate version 0
                // or 1, VersionDev is forced to 2 whatever the device reported; for example
                // version 4.1 on type 0x45 ends up with VersionDev 2.
                if ((info.DeviceType == 0x45) || (info.DeviceType == 0x47))
                {
                    if ((info.VersionMajor == 0x04) && (info.VersionIntermediate == 0x00 || info.VersionIntermediate == 0x01))
                    {
                        info.VersionDev = (byte)(0x02);
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Asks the device whether the given ISO language code is present and returns four fields
        /// from the confirmation under fixed keys, or null on a write failure, an error, or an
        /// invalid confirmation.
        /// </summary>
        public static IDictionary<string, int> CheckLanguage(WAPlinkBaseDevice dev, byte[] isoLanguageCode)
        {
            // Send the request
            CheckLanguageReq req = new CheckLanguageReq(dev.HidDevice, dev.Id);
            // The code bytes are passed through as given; their length and format are left to
            // CheckLanguageReq.
            req.IsoLanguageCode = isoLanguageCode;
            if (!dev.HidDevice.Write(req.GetReportData()))
            {
                return null;
            }
            // Get the reply and the reply
            CheckLanguageCfm cfm = new CheckLanguageCfm(dev.HidDevice.Read());
            if (cfm.IsError || !cfm.IsValid)
            {
                return null;
            }
            // Callers must look entries up by these exact key strings; all four are always present
            // when a dictionary is returned.
            Dictionary<String, int> res = new Dictionary<String, int>();
            res.Add("exists", cfm.Exists);
            res.Add("fsVersion", cfm.FsVersion);
            res.Add("fsLayout", cfm.FsLayout);
            res.Add("langRevision", cfm.LangRevision);
            return res;
        }

        /// <summary>
        /// Reads the radio signal values and returns them under six fixed keys, or null if the
        /// write fails or the confirmation is an error or invalid.
        /// </summary>
        public static IDictionary<string, int> ReadRssiValues(WAPlinkBaseDevice dev)
        {
            // Send the request
            ReturnRSSIValuesReq request = new ReturnRSSIValuesReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return null;
            }
            byte[] rssiVal = dev.HidDevice.Read();
            // Read the confirmation
            ReturnRSSIValuesCfm response = new ReturnRSSIValuesCfm(rssiVal, dev.CrcCheck);
            // Only a valid, non-error confirmation fills the dictionary; any other outcome falls
            // through to the null return.
            if (!response.IsError && response.IsValid)
            {
                Dictionary<String, int> res = new Dictionary<String, int>();
                res.Add("channelNoise", response.ChannelNoise);
                res.Add("rssiPreamble", response.RssiPreamble);
                res.Add("rssiFreeze", response.RssiFreeze);
                res.Add("rssiCurrent", response.RssiCurrent);
                res.Add("shortFlag", response.ShortFlag);
                res.Add("lastError", response.LastError);
                return res;
            }
            return null;
        }

        /// <summary>
        /// Sends a StopSynchro request with Activate set to 0 and reports whether a valid,
        /// non-error confirmation came back.
        /// </summary>
        public static bool StopSynchro(WAPlinkBaseDevice dev)
        {
            // Send the request
            StopSynchroReq request = new StopSynchroReq(dev.HidDevice, dev.Id);
            request.Activate = 0x00;
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            // Read the confirmation
            StopSynchroCfm response = new StopSynchroCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if ((response == null) || (response.IsError) || (!response.IsValid))
            {
                return false;
            }
            return true;
        }

        #region DataCommands

        /// <summary>
        /// Round-trip check: succeeds only if the device echoes testValue back in the
        /// confirmation's Byte field; timeout is carried in the request's Time field.
        /// </summary>
        public static bool Ping(WAPlinkBaseDevice dev, ushort timeout, byte testValue)
        {
            PingReq req = new PingReq(dev.HidDevice, dev.Id);
            req.Time = timeout;
            req.Byte = testValue;

            // Send the request 
            if (!dev.HidDevice.Write(req.GetReportData()))
                return false;

            // Read the CNF 
            PingCfm cfm = new PingCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // A confirmation that is valid but holds a different byte still counts as a failed
            // ping.
            if(cfm == null || cfm.IsError || !cfm.IsValid || cfm.Byte != testValue)
                return false;

            return true;
        }

        /// <summary>
        /// Sends a ClearNetworkData request; true only for a valid, non-error confirmation.
        /// </summary>
        public static bool ClearNetworkData(WAPlinkBaseDevice dev)
        {
            ClearNetworkDataReq request = new ClearNetworkDataReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            ClearNetworkDataCfm response = new ClearNetworkDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Sends day, month, year, hour and minute, each narrowed to a byte; seconds and smaller
        /// units of time are not sent.
        /// </summary>
        public static bool SetDateTime(WAPlinkBaseDevice dev, DateTime time)
        {
            SetDateTimeReq request = new SetDateTimeReq(dev.HidDevice, dev.Id);
            request.Day = (byte)time.Day;
            request.Month = (byte)time.Month;
            // The year goes as an offset from 2000 in one byte, so 2000 plus 25 is sent as 25, and
            // only years 2000 to 2255 fit.
            request.Year = (byte)(time.Year - 0x07D0); // Get delta since year 2000
            request.Hour = (byte)time.Hour;
            request.Minute = (byte)time.Minute;

            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            SetDateTimeCfm response = new SetDateTimeCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Asks the device to take networkId and returns in currentNetworkId the network id
        /// reported by the confirmation; currentNetworkId is 0 on every failure path.
        /// </summary>
        public static bool NewNet(WAPlinkBaseDevice dev, uint networkId, out uint currentNetworkId)
        {
            NewNetReq request = new NewNetReq(dev.HidDevice, dev.Id);
            request.NetworkId = networkId;

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                currentNetworkId = 0;
                return false;
            }
            // For the NEON_EXT, NEO_EXT and NEO_BASE types, a 2000 ms pause comes between the
            // write and the read; the type is taken from dev.AccessoryInfo, which must already be
            // set.
            if (dev.AccessoryInfo.DeviceType == (ushort)ElrotoDeviceType.NEON_EXT || dev.AccessoryInfo.DeviceType == (ushort)ElrotoDeviceType.NEO_EXT || dev.AccessoryInfo.DeviceType == (ushort)ElrotoDeviceType.NEO_BASE)
            {
                // Needed by the device
                Thread.Sleep(2000);
            }

            // There seems to be a delay needed if the device is customised
            NewNetCfm response = new NewNetCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // Success also needs a Status equal to NewNetworkCmdStatus.Success, so a valid
            // confirmation with any other status still returns false.
            if (!response.IsError && response.IsValid &&
                response.Status == (byte)NewNetworkCmdStatus.Success)
            {
                currentNetworkId = response.NetworkId;
                return true;
            }

            currentNetworkId = 0;
            return false;
        }

        public static bool SetFMFrequency(WAPlinkBaseDevice dev, uint frequency)
        {
            SetFmFrequencyReq request = new SetFmFrequencyReq(dev.HidDevice, dev.Id);
            request.Frequency = frequency;

            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            SetFmFrequencyCfm response = new SetFmFrequencyCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Sends a plain reboot request and closes the HID handle; no confirmation is read, so true
        /// means only that the write went out.
        /// </summary>
        public static bool Reboot(WAPlinkBaseDevice dev)
        {
            RebootReq request = new RebootReq(dev.HidDevice, dev.Id);

            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            // The handle is closed only after a successful write; if the write fails the handle
            // stays open.
            dev.HidDevice.Close();

            return true;
        }


        /// <summary>
        /// Reboots the device into the given mode, or with a plain reboot when the device version
        /// does not take a mode, and closes the handle unless bLeaveIOHandleOpened is true.
        /// </summary>
        public static bool RebootInMode(WAPlinkBaseDevice dev, byte mode, bool bLeaveIOHandleOpened = false)
        {
            Packet request;

            // The request type is chosen from dev.AccessoryInfo, so accessory info must be loaded
            // before this is called.
            switch (dev.AccessoryInfo.DeviceType)
            {
                case 0x2C:
                case 0x3B:
                case 0x44:
                    {
                        // For device types 0x2C, 0x3B and 0x44 with major version below 3, a plain
                        // RebootReq is sent and mode is ignored; from major version 3 on, those
                        // types get RebootInModeReq like all other types.
                        if ((dev.AccessoryInfo.VersionMajor < 3))
                        {
                            request = new RebootReq(dev.HidDevice, dev.Id);
                        }
                        else
                        {
                            request = new RebootInModeReq(dev.HidDevice, dev.Id, mode);
                        }
                    }
                    break;

                default:
                    request = new RebootInModeReq(dev.HidDevice, dev.Id, mode);
                    break;
            }

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            // With the handle left open the caller can keep using dev.HidDevice after the reboot
            // request; no confirmation is read either way.
            if (!bLeaveIOHandleOpened)
            {
                dev.HidDevice.Close();
            }
            return true;
        }

        /// <summary>
        /// Reads each requested config type in order and returns the items it could get; entries
        /// that fail at any step are skipped silently, so the list can be shorter than types and
        /// carries no failure marker.
        /// </summary>
        public static IList<ConfigItem> ReadData(WAPlinkBaseDevice dev, ICollection<ushort> types)
        {
            IList<ConfigItem> res = new List<ConfigItem>();

            // One request object is reused, with only Type changed before each write.
            ReadDataReq request = new ReadDataReq(dev.HidDevice, dev.Id);
            foreach (ushort type in types)
            {
                ConfigItem item = ConfigItems.GetItem(dev, type);
                // Types with no catalogue item, or whose item has IsDoNotProcess set, are left out
                // of the result altogether.
                if (item == null || item.IsDoNotProcess)
                    continue;

                // Write-only items are not read from the device; the catalogue item from
                // ConfigItems.GetItem is added as it is.
                if (!item.IsWriteOnly)
                {
                    request.Type = type;
                    if (!dev.HidDevice.Write(request.GetReportData()))
                        continue;
                    ReadDataCfm response = new ReadDataCfm(dev.HidDevice.Read(), dev, dev.CrcCheck);
                    if (response.IsError || !response.IsValid)
                        continue;
                    if (response.Length <= 0 || response.Value == null ||
                        response.Item == null)
                        continue;
                    // For readable types the returned item is the one parsed from the
                    // confirmation, not the catalogue item fetched above.
                    item = response.Item;
                    if (item == null)
                        continue;
                }

                // The result keeps the order of the types collection.
                res.Add(item);
            }

            return res;
        }

        /// <summary>
        /// Reads a single config type and returns the item parsed from the confirmation, or null
        /// when the write fails or the confirmation is an error or invalid.
        /// </summary>
        public static ConfigItem ReadData(WAPlinkBaseDevice dev, ushort type)
        {
            ReadDataReq request = new ReadDataReq(dev.HidDevice, dev.Id);
            request.Type = type;
            if (!dev.HidDevice.Write(request.GetReportData()))
                return null;
            // The confirmation is parsed with CRC checking off regardless of dev.CrcCheck.
            ReadDataCfm response = new ReadDataCfm(dev.HidDevice.Read(), dev, false);
            if (response.IsError || !response.IsValid)
            {
                // These locals exist only so the two flags can be inspected in a debugger; they do
                // not affect the result.
                Boolean bValid = response.IsValid; // To ease the debug
                Boolean bIsError = response.IsError; // To ease the debug
                return null;
            }
            return response.Item;
        }

        /// <summary>
        /// Same as the single-type ReadData, but bCrcCheck selects both how the confirmation is
        /// parsed and which validity flag decides success.
        /// </summary>
        public static ConfigItem ReadData(WAPlinkBaseDevice dev, ushort type, bool bCrcCheck)
        {
            ReadDataReq request = new ReadDataReq(dev.HidDevice, dev.Id);
            request.Type = type;
            if (!dev.HidDevice.Write(request.GetReportData()))
                return null;
            ReadDataCfm response = new ReadDataCfm(dev.HidDevice.Read(), dev, bCrcCheck);
            // With CRC checking on, IsValid must hold; with it off, IsValidWithoutCRC is used, so
            // a frame with a bad CRC can still be accepted.
            if (bCrcCheck)
            {
                if (response.IsError || !response.IsValid)
                {
                    Boolean bValid = response.IsValid; // To ease the debug
                    Boolean bIsError = response.IsError; // To ease the debug
                    return null;
                }
            }
            else
            {
                if (response.IsError || !response.IsValidWithoutCRC)
                {
                    Boolean bValid = response.IsValidWithoutCRC; // To ease the debug
                    Boolean bIsError = response.IsError; // To ease the debug
                    return null;
                }
            }

            return response.Item;
        }

        /// <summary>
        /// Same loop as the list ReadData, adding progress reports through callBackProcedure during
        /// one step of a larger multi-step operation that starts at currentPct.
        /// </summary>
        public static IList<ConfigItem> ReadData
            (WAPlinkBaseDevice dev, ICollection<ushort> types
            , UInt32 currentPct
            , int currentStep
            , int totalNbOfSteps
            , Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            IList<ConfigItem> res = new List<ConfigItem>();
            // dynamicPourcentage is this call's share of progress; currentDynamicPourcentage holds
            // the last value seen, so the callback fires only when the whole-number percentage
            // rises.
            uint dynamicPourcentage = 0;
            uint currentDynamicPourcentage = 0;
            uint itemsRead = 0;
            ReadDataReq request = new ReadDataReq(dev.HidDevice, dev.Id);
            foreach (ushort type in types)
            {
                ConfigItem item = ConfigItems.GetItem(dev, type);
                if (item == null || item.IsDoNotProcess)
                    continue;

                if (!item.IsWriteOnly)
                {
                    request.Type = type;
                    if (!dev.HidDevice.Write(request.GetReportData()))
                        continue;
                    ReadDataCfm response = new ReadDataCfm(dev.HidDevice.Read(), dev, dev.CrcCheck);
                    if (response.IsError || !response.IsValid)
                        continue;
                    item = response.Item;
                    if (item == null)
                        continue;
                }

                // If necessary display progress on the user interface
                if (callBackProcedure != null)
                {
                    // Only items that reach this point are counted, so skipped or failed types do
                    // not move the progress forward.
                    itemsRead = itemsRead + 1;
                    // Integer arithmetic, left to right: with 10 types and 2 steps, item 1 gives
                    // 100/10/2 = 5 and item 10 gives 50; with 200 types and 1 step, item 1 gives
                    // 0, so the first report comes at item 2. totalNbOfSteps must be above zero.
                    dynamicPourcentage = ((itemsRead * 100) / ((uint)types.Count) / ((uint)totalNbOfSteps));
                    // Reports currentPct plus this call's share; equal values are not reported
                    // again.
                    if ((dynamicPourcentage > currentDynamicPourcentage))
                    {
                        callBackProcedure(currentPct + dynamicPourcentage, "Capturing device data");
                    }
                    currentDynamicPourcentage = dynamicPourcentage;
                }
                res.Add(item);
            }
            return res;
        }

        /// <summary>
        /// Stores each item on the device and returns how many were confirmed; items that fail are
        /// skipped without retry, so comparing the count with items.Count is the only sign of
        /// failure.
        /// </summary>
        public static int WriteData(WAPlinkBaseDevice dev, ICollection<ConfigItem> items)
        {
            StoreDataReq request = new StoreDataReq(dev.HidDevice, dev.Id);
            int nbResponses = 0;
            foreach (ConfigItem item in items)
            {
                request.Item = item;
                if (!dev.HidDevice.Write(request.GetReportData()))
                    continue;

                ushort length = item.Length;

                // Items are sent in the collection's order, one write and one read each.
                StoreDataCfm response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                if (response.IsError || !response.IsValid)
                {
                    continue;
                }

                // A 50 ms pause follows each confirmed store before the next item is sent.
                Thread.Sleep(50);
                // IsDirty is cleared only for confirmed items, so failed items keep it set.
                item.IsDirty = false;

                nbResponses++;
            }

            return nbResponses;
        }

        /// <summary>
        /// Stores one item, and when the confirmation is bad it retries by reading again and
        /// resending; returns false only if the first write fails, a resend fails, or all retry
        /// passes fail.
        /// </summary>
        public static bool WriteData(WAPlinkBaseDevice dev, ConfigItem item)
        {
            StoreDataReq request = new StoreDataReq(dev.HidDevice, dev.Id);

            request.Item = item;
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            StoreDataCfm response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // A confirmation that fails IsValid but has IsBaseValid set and Status NoError is
            // taken as done, with no retry.
            if (response == null || response.IsError || !response.IsValid)
            {
                // Not Valid Confirm sometime !!! BUt it was done !!!
                if (!response.IsBaseValid || response.Status != (byte)StoreStatus.NoError)
                {
                    // Each pass first reads again in case a valid confirmation arrives late, then
                    // resends the same request and reads once more.
                    bool bResend = false;
                    for (byte nRetrialCpt = 0; nRetrialCpt <= NB_OF_RETRIALS; nRetrialCpt++)
                    {
                        // The pause grows by 25 ms per pass: 0 ms on the first pass, 150 ms on the
                        // seventh.
                        Thread.Sleep(nRetrialCpt * 25);
                        response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                        if (response != null && !response.IsError && response.IsValid)
                        { 
                            bResend = true;
                            break;
                        }

                        // A failed resend ends the method at once with false, without using the
                        // remaining passes.
                        if (!dev.HidDevice.Write(request.GetReportData()))
                        {
                            return false;
                        }
                        response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                        if (response != null && !response.IsError && response.IsValid)
                        {
                            bResend = true;
                            break;
                        }

                    }// for

                    // Reached only after all seven passes end without a valid, non-error
                    // confirmation.
                    if (bResend == false)
                    {
                        return false;
                    }
                }// if response.status != 0
            }// if not response or response.iserror_or_notvalid

            // Every successful path ends with a 50 ms pause, the same spacing as the list
            // WriteData.
            Thread.Sleep(50);
            return true;
        }

        /// <summary>
        /// Same as the single-item WriteData, but bCrcCheck changes the validity test and the retry
        /// style.
        /// </summary>
        public static bool WriteData(WAPlinkBaseDevice dev, ConfigItem item, bool bCrcCheck)
        {
            StoreDataReq request = new StoreDataReq(dev.HidDevice, dev.Id);
            request.Item = item;
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            // The confirmation is always parsed with dev.CrcCheck; bCrcCheck only decides which
            // branch below checks it.
            StoreDataCfm response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);

            // This branch matches the two-argument WriteData: IsValid decides, with
            // read-then-resend retries.
            if (bCrcCheck)
            {
                if (response == null || response.IsError || !response.IsValid)
                {
                    // Not Valid Confirm sometime !!! BUt it was done !!!
                    if (!response.IsBaseValid || response.Status != (byte)StoreStatus.NoError)
                    {
                        bool bResend = false;
                        for (byte nRetrialCpt = 0; nRetrialCpt <= NB_OF_RETRIALS; nRetrialCpt++)
                        {
                            Thread.Sleep(nRetrialCpt * 25);
                            response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                            if (response != null && !response.IsError && response.IsValid)
                            {
                                bResend = true;
                                break;
                            }

                            if (!dev.HidDevice.Write(request.GetReportData()))
                            {
                                return false;
                            }
                            response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                            if (response != null && !response.IsError && response.IsValid)
                            {
                                bResend = true;
                                break;
                            }

                        }// for

                        if (bResend == false)
                        {
                            return false;
                        }
                    }// if response.status != 0
                }// if not response or response.iserror_or_notvalid
            }
            else
            {
                // With bCrcCheck false, the first confirmation is accepted when it passes
                // IsValidWithoutCRC.
                if (response == null || response.IsError || !response.IsValidWithoutCRC)
                {
                    bool bResend = false;
                    // In this branch each pass only reads again and never resends the request; a
                    // pass succeeds when the confirmation passes IsValid.
                    for (byte nRetrialCpt = 0; nRetrialCpt <= NB_OF_RETRIALS; nRetrialCpt++)
                    {
                        Thread.Sleep(nRetrialCpt * 25);
                        response = new StoreDataCfm(dev.HidDevice.Read(), dev.CrcCheck);
                        if (response != null && !response.IsError && response.IsValid)
                        {
                            bResend = true;
                            break;
                        }

                    }// for

                    if (bResend == false)
                    {
                        return false;
                    }
                }// if not response or response.iserror_or_notvalid
            }

            Thread.Sleep(50);

            return true;
        }

        /// <summary>
        /// Asks the device to commit data to the given flash partition; the confirmation is parsed
        /// with CRC checking off.
        /// </summary>
        public static bool CommitData(WAPlinkBaseDevice dev, FlashPartitionType type)
        {
            CommitDataReq request = new CommitDataReq(dev.HidDevice, dev.Id, type);
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            // CRC checking is off here even when dev.CrcCheck is on.
            CommitDataCfm response = new CommitDataCfm(dev.HidDevice.Read(), false);
            if (response.IsError || !response.IsValid)
            {
                Boolean bValid = response.IsValid; // to ease the debug
                Boolean bisError = response.IsError; // to ease the debug 
            
                return false;
            }
            return true;
        }
        #endregion

        #region RelayCommands
        /// <summary>
        /// Starts a relay detection and reports whether a valid, non-error confirmation came back;
        /// results are collected later with DetectionList.
        /// </summary>
        public static bool DetectionStart(WAPlinkBaseDevice dev)
        {
            RelayDetectionStartReq request = new RelayDetectionStartReq(dev.HidDevice, dev.Id);

            // Send the request 
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            // Read the CNF 
            RelayDetectionStartCfm cfm = new RelayDetectionStartCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (cfm == null || cfm.IsError || !cfm.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Cancels a relay detection; true only for a valid, non-error confirmation.
        /// </summary>
        public static bool DetectionCancel(WAPlinkBaseDevice dev)
        {
            RelayDetectionCancelReq request = new RelayDetectionCancelReq(dev.HidDevice, dev.Id);

             // Send the request 
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            // Read the CNF 
            RelayDetectionCancelCfm cfm = new RelayDetectionCancelCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (cfm == null || cfm.IsError || !cfm.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Polls a running relay detection and returns a DetectionStatus whose Success, Finished
        /// and ReceiverIds describe the result so far.
        /// </summary>
        public static DetectionStatus DetectionList(WAPlinkBaseDevice dev)
        {
            RelayDetectionListReq request = new RelayDetectionListReq(dev.HidDevice, dev.Id);
            // Success starts false, so either failure return hands back this object with
            // ReceiverIds left unset.
            DetectionStatus res = new DetectionStatus();
            res.Success = false;

            // Send the request 
            if (!dev.HidDevice.Write(request.GetReportData()))
                return res; ;

            // Read the CNF 
            RelayDetectionListCfm cfm = new RelayDetectionListCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (cfm == null || cfm.IsError || !cfm.IsValid)
                return res;

            res.Success = true;
            // Finished is true only when the device status equals RelayDetectionStatus.Done;
            // otherwise detection is still running and the list may be partial.
            res.Finished = cfm.Status == (byte)RelayDetectionStatus.Done;

            IList<uint> receivers = new List<uint>();
            // NumberRx gives the count, and receiver ids are read from the confirmation indexer at
            // 0 to NumberRx - 1; a count of 0 gives an empty list.
            byte nb = cfm.NumberRx;
            for (int i = 0; i < nb; i++)
            {
                receivers.Add(cfm[i]);
            }
            res.ReceiverIds = receivers;
            return res;
        }

        /// <summary>
        /// Sends relay data and the expected answer length; the answer itself is fetched later with
        /// RelayReceive, passing a length.
        /// </summary>
        public static bool RelaySend(WAPlinkBaseDevice dev, ushort[] data, byte answerLength)
        {
            RelaySendReq request = new RelaySendReq(dev.HidDevice, dev.Id);
            request.Data = data;
            request.ReceiveLength = answerLength;

            // Send the request
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            // Read the CNF
            RelaySendCfm cfm = new RelaySendCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (cfm == null || cfm.IsError || !cfm.IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Fetches a relay answer and returns a RelayStatus with the signal values and either data,
        /// a device error code, or Timeout.
        /// </summary>
        public static RelayStatus RelayReceive(WAPlinkBaseDevice dev, byte length)
        {
            RelayReceiveReq request = new RelayReceiveReq(dev.HidDevice, dev.Id);

            request.ReceiveLength = length;
            RelayStatus res = new RelayStatus();
            res.ErrorCode = 0;
            res.Success = false;

            // Send the request
            if (!dev.HidDevice.Write(request.GetReportData()))
                return res;

            // Read the CNF
            RelayReceiveCfm cfm = new RelayReceiveCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // Noise and RSSI fields are copied before the validity check, so they are filled even
            // when the confirmation is an error or invalid.
            res.ChannelNoise = cfm.ChannelNoise;
            res.RssiPreamble = cfm.RssiPreamble;
            res.RssiFreeze = cfm.RssiFreeze;

            if (!cfm.IsError && cfm.IsValid)
            {
                // Only a valid, non-error confirmation gets here; Status picks whether ErrorCode
                // or the data is set.
                switch ((RelayReceiveStatus)cfm.Status)
                {
                    case RelayReceiveStatus.NackReceived:
                        res.ErrorCode = (RelayErrorCode)(int)cfm.ErrorCode;
                        break;
                    case RelayReceiveStatus.Timeout:
                        res.ErrorCode = RelayErrorCode.Timeout;
                        break;
                    case RelayReceiveStatus.Success:
                        res.SetData(cfm.Data);
                        res.Success = true;
                        break;
                    // Any other status leaves Success false with ErrorCode 0, the same as an
                    // invalid confirmation.
                    default:
                        break;
                }
            }

            return res;
        }
        #endregion

        #region Monitoring log
        /// <summary>
        /// Reads monitoring records in pages from startPosition until count records are collected
        /// or the device returns an empty page; any write or confirmation failure discards what was
        /// read and returns null.
        /// </summary>
        public static IList<MonitoringRecord> GetMonitoringLogs(WAPlinkBaseDevice dev, int startPosition, int count)
        {
            // count of zero or less means no limit: reading goes on until the device returns an
            // empty page.
            if (count <= 0)
                count = int.MaxValue;
            IList<MonitoringRecord> res = new List<MonitoringRecord>();
            ReadMonitoringReq request = new ReadMonitoringReq(dev.HidDevice, dev.Id);
            // Each request asks for up to 100 records.
            request.ReadN = 100;

            for (int i = 0; i < count; )
            {
                // The position travels as a ushort, so only positions 0 to 65535 can be addressed.
                request.Position = (ushort)startPosition;
                if (!dev.HidDevice.Write(request.GetReportData()))
                {
                    return null;
                }
                ReadMonitoringCfm response = new ReadMonitoringCfm(dev.HidDevice.Read(), dev.CrcCheck);
                if (response.IsError || !response.IsValid)
                {
                    return null;
                }
                // The next page starts where this one ended; for example with startPosition 0 and
                // count 150, the first page can give 100 records, and the second starts at 100 and
                // is cut after 50.
                int len = response.Length;
                startPosition += len;
                if (len == 0)
                    break;
                // i counts records kept across all pages, so the last page can be cut short to
                // keep the result at most count long.
                for (int j = 0; j < len && i < count; j++, i++)
                {
                    res.Add(response[j]);
                }
            }

            return res;
        }

        /// <summary>
        /// Erases the monitoring log; true only for a valid, non-error confirmation.
        /// </summary>
        public static bool EraseMonitoringLogs(WAPlinkBaseDevice dev)
        {
            EraseMonitoringReq request = new EraseMonitoringReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            EraseMonitoringCfm response = new EraseMonitoringCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;
            return true;
        }
        #endregion

        #region Usage time log
        /// <summary>
        /// Pages through usage time records the same way GetMonitoringLogs does, and returns null
        /// on any write or confirmation failure.
        /// </summary>
        public static IList<UsageTimeRecord> GetUsageTimeLogs(WAPlinkBaseDevice dev, int startPosition, int count)
        {
            if (count <= 0)
                count = int.MaxValue;
            IList<UsageTimeRecord> res = new List<UsageTimeRecord>();
            int i = 0;

            ReadUsageTimeReq request = new ReadUsageTimeReq(dev.HidDevice, dev.Id);
            request.ReadN = 100;

            while (i < count)
            {
                request.Position = (ushort)startPosition;
                // pos carries the absolute position of each record, starting at this page's
                // request position.
                ushort pos = (ushort)startPosition;
                if (!dev.HidDevice.Write(request.GetReportData()))
                {
                    return null;
                }
                ReadUsageTimeCfm response = new ReadUsageTimeCfm(dev.HidDevice.Read(), dev.CrcCheck);
                if (response.IsError || !response.IsValid)
                {
                    return null;
                }
                int len = response.Length;
                startPosition += len;
                if (len == 0)
                    break;
                for (int j = 0; j < len && i < count; i++)
                {
                    // Records are built from the absolute position and the index j within the
                    // page.
                    res.Add(response[pos, j]);
                    j++;
                    pos++;
                }
            }

            return res;
        }

        /// <summary>
        /// Erases the usage time log; true only for a valid, non-error confirmation.
        /// </summary>
        public static bool EraseUsageTimeLogs(WAPlinkBaseDevice dev)
        {
            EraseUsageTimeReq request = new EraseUsageTimeReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            EraseUsageTimeCfm response = new EraseUsageTimeCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;
            return true;
        }
        #endregion

        #region Helios Specific Usage time log
        /// <summary>
        /// Same paging as GetUsageTimeLogs, with the same request type, but pages are parsed into
        /// HeliosUsageTimeRecord entries by HeliosReadUsageTimeCfm.
        /// </summary>
        public static IList<HeliosUsageTimeRecord> HeliosGetUsageTimeLogs(WAPlinkBaseDevice dev, int startPosition, int count)
        {
            if (count <= 0)
                count = int.MaxValue;
            IList<HeliosUsageTimeRecord> res = new List<HeliosUsageTimeRecord>();
            int i = 0;

            ReadUsageTimeReq request = new ReadUsageTimeReq(dev.HidDevice, dev.Id);
            request.ReadN = 100;

            while (i < count)
            {
                request.Position = (ushort)startPosition;
                ushort pos = (ushort)startPosition;
                if (!dev.HidDevice.Write(request.GetReportData()))
                {
                    return null;
                }
                // Only the confirmation type differs from GetUsageTimeLogs; paging, limits and
                // failure handling are the same.
                HeliosReadUsageTimeCfm response = new HeliosReadUsageTimeCfm(dev.HidDevice.Read(), dev.CrcCheck);
                if (response.IsError || !response.IsValid)
                {
                    return null;
                }
                int len = response.Length;
                startPosition += len;
                if (len == 0)
                    break;
                for (int j = 0; j < len && i < count; i++)
                {
                    res.Add(response[pos, j]);
                    j++;
                    pos++;
                }
            }

            return res;
        }
        #endregion

        #region Clear Paring
        /// <summary>
        /// Clears Bluetooth pairing on the device; true only for a valid, non-error confirmation.
        /// </summary>
        public static bool BluetoothClearPairing(WAPlinkBaseDevice dev)
        {
            BluetoothClearPairingReq request = new BluetoothClearPairingReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;
            BluetoothClearPairingCfm response = new BluetoothClearPairingCfm(dev.HidDevice.Read(),dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
                return false;
            return true;
        }
        #endregion

        #region License
        /// <summary>
        /// Starts a license transfer and, while the device reports it as ongoing, polls every 2
        /// seconds until it ends or the window from MAX_DELAY_FOR_LICENSE_TRANSFER_MS passes; true
        /// only when the device reports success.
        /// </summary>
        public static bool TransferRogerLicense(WAPlinkBaseDevice dev, ref byte status, ref LicenseTransferFailure failure)
        {
            TransferLicenseReq request = new TransferLicenseReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                // Transport failures are reported with NoFailure, so callers must use the false
                // return, not failure, to see them.
                failure = LicenseTransferFailure.NoFailure;
                return false;
            }// if

            TransferLicenseCfm response = new TransferLicenseCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // On a bad confirmation, status is copied only if the confirmation is not an error;
            // failure is always NoFailure here.
            if (response == null || response.IsError || !response.IsValid)
            {
                if (response != null)
                {
                    if (!response.IsError)
                    {
                        status = response.Status;
                        failure = LicenseTransferFailure.NoFailure;
                        return false;
                    }// if

                    failure = LicenseTransferFailure.NoFailure;
                    return false;
                }//if

                failure = LicenseTransferFailure.NoFailure;
                return false;
            }// if (response == null || response...)

            // A first confirmation that is already final skips the polling and is judged from the
            // flags further down.
            if (response.IsTransferOngoing)
            {
                DateTime dt = DateTime.Now;
                DateTime dt_end = dt.AddMilliseconds(MAX_DELAY_FOR_LICENSE_TRANSFER_MS);
                // dt_end is fixed from the first confirmation, and dt is refreshed after each
                // ongoing poll, so polling stops once 3 minutes have passed since then.
                while (dt < dt_end)
                {
                    // A 2000 ms pause comes before every poll, including the first one.
                    Thread.Sleep(2000);
                    TransferLicensePollingReq retryRequest = new TransferLicensePollingReq(dev.HidDevice, dev.Id);
                    if (!dev.HidDevice.Write(retryRequest.GetReportData()))
                    {
                        failure = LicenseTransferFailure.NoFailure;
                        return false;
                    }

                    TransferLicensePollingCfm retryResponse = new TransferLicensePollingCfm(dev.HidDevice.Read(), dev.CrcCheck);
                    if (retryResponse == null || retryResponse.IsError || !retryResponse.IsValid)
                    {
                        if (response != null)
                        {
                            if (!response.IsError)
                            {
                                status = response.Status;
                                failure = LicenseTransferFailure.NoFailure;
                                return false;
                            }// if

                            failure = LicenseTransferFailure.NoFailure;
                            return false;
                        }// if

                        failure = LicenseTransferFailure.NoFailure;
                        return false;
                    }// if (retryResponse == null || ...)

                    // Still ongoing: refresh the time and poll again.
                    if (retryResponse.IsTransferOngoing)
                    {
                        dt = DateTime.Now;
                    }// if (retryResponse.IsTransferOngoing)
                    else
                    {
                        // The final status is returned through status whatever the outcome.
                        status = retryResponse.Status;
                        if (retryResponse.IsTransferASuccess)
                        {
                            return true;
                        }// if
                        else if (retryResponse.IsTransferNotPossibleStalled)
                        {
                            failure = LicenseTransferFailure.TransferNotPossibleStalled;
                        };
                        // These checks are not exclusive: if several flags are set, the last one
                        // in the order Stalled, NoLicense, NoHearingAid, AtTheMoment decides
                        // failure; if none is set, failure keeps the caller's value.
                        if (retryResponse.IsTransferNotPossibleNoLicense)
                        {
                            failure = LicenseTransferFailure.TransferNotPossibleNoLicense;
                        }
                        if (retryResponse.IsTransferNotPossibleNoHearinAid)
                        {
                            failure = LicenseTransferFailure.TransferNotPossibleNoHearingAid;
                        }
                        if (retryResponse.IsTransferNotPossibleAtTheMoment)
                        {
                            failure = LicenseTransferFailure.TransferNotPossibleAtTheMoment;
                        }

                        return false;
                    }// else 
                }// while

                // The window passed with the transfer still ongoing.
                failure = LicenseTransferFailure.TransferNotPossibleTimeout;
                return false;
            }// if (response.IsTransferOngoing)

            // The same flag order as in the polling loop decides failure for a final first
            // confirmation.
            if (response.IsTransferASuccess)
            {
                status = response.Status;
                return true;
            }// if
            else if (response.IsTransferNotPossibleStalled)
            {
                failure = LicenseTransferFailure.TransferNotPossibleStalled;
            }// else if
            if (response.IsTransferNotPossibleNoLicense)
            {
                failure = LicenseTransferFailure.TransferNotPossibleNoLicense;
            }
            if (response.IsTransferNotPossibleNoHearinAid)
            {
                failure = LicenseTransferFailure.TransferNotPossibleNoHearingAid;
            }
            if (response.IsTransferNotPossibleAtTheMoment)
            {
                failure = LicenseTransferFailure.TransferNotPossibleAtTheMoment;
            }

            return false;
        }

        /// <summary>
        /// Starts a license sync and polls while it is ongoing, for up to
        /// MAX_DELAY_FOR_SYNCHRONIZATION_MS; on success it returns the device status and product
        /// name through the ref parameters.
        /// </summary>
        public static bool SyncADevice(WAPlinkBaseDevice dev, ref byte status, ref LicenseSyncFailure failure, ref string productName, uint networkID)
        {
            // status starts at Failure, so a failed write leaves it there.
            status = (byte)LicenseSyncStatus.Failure;

            // Send the request 
            LicenseSyncReq request = new LicenseSyncReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                failure = LicenseSyncFailure.NoFailure;
                return false;
            }

            // Read the CNF 
            LicenseSyncCfm response = new LicenseSyncCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // A bad confirmation is mapped to a failure reason from its status; CandidateDetected
            // also hands back the product name.
            if (response == null || response.IsError || !response.IsValid)
            {
                status = response.Status;
                switch (response.Status)
                {
                    // Statuses not listed map to NoFailure, so the false return is what signals
                    // the failure.
                    case (byte)LicenseSyncStatus.CandidateDetected: failure = LicenseSyncFailure.CandidateDetected; productName = response.ProductName; break;
                    case (byte)LicenseSyncStatus.NoCandidateDetected: failure = LicenseSyncFailure.NoCandidateSelected; break;
                    case (byte)LicenseSyncStatus.UCDNotSupported: failure = LicenseSyncFailure.AccessoryNotSupported; break;
                    default: failure = LicenseSyncFailure.NoFailure; break;
                }//switch
                return false;
            }//if

            // As in TransferRogerLicense, the end time is fixed from the first confirmation and
            // polling pauses 2000 ms before each request.
            if (response.IsSynchronizationOngoing)
            {
                DateTime start = DateTime.Now;
                DateTime end = start.AddMilliseconds(MAX_DELAY_FOR_SYNCHRONIZATION_MS);
                while (start < end)
                {
                    Thread.Sleep(2000);
                    LicenseSyncPollReq retryRequest = new LicenseSyncPollReq(dev.HidDevice, dev.Id);
                    if (!dev.HidDevice.Write(retryRequest.GetReportData()))
                    {
                        failure = LicenseSyncFailure.NoFailure;
                        return false;
                    }//if
                    LicenseSyncPollCfm retryResponse = new LicenseSyncPollCfm(dev.HidDevice.Read(), dev.CrcCheck);
                    if (retryResponse == null || retryResponse.IsError || !retryResponse.IsValid)
                    {
                        status = retryResponse.Status;
                        switch (retryResponse.Status)
                        {
                            case (byte)LicenseSyncStatus.CandidateDetected: failure = LicenseSyncFailure.CandidateDetected; productName = retryResponse.ProductName; break;
                            case (byte)LicenseSyncStatus.NoCandidateDetected: failure = LicenseSyncFailure.NoCandidateSelected; break;
                            case (byte)LicenseSyncStatus.UCDNotSupported: failure = LicenseSyncFailure.AccessoryNotSupported; break;
                            default: failure = LicenseSyncFailure.NoFailure; break;
                        }//switch
                        return false;
                    }//if

                    // Any valid poll that is not ongoing counts as success; unlike the license
                    // transfer, no further status flag is checked.
                    if (retryResponse.IsSynchronizationOngoing)
                        start = DateTime.Now;
                    else
                    {
                        status = retryResponse.Status;
                        productName = retryResponse.ProductName;
                        return true;
                    }// else 
                }//while

                // The window passed with the sync still ongoing.
                failure = LicenseSyncFailure.Timeout;
                return false;
            }//if (response.synchroOngoing)

            // A first confirmation that is already final succeeds straight away with its status
            // and product name.
            status = response.Status;
            productName = response.ProductName;
            return true;
        }//syncAdevice

        /// <summary>
        /// Reads how many licenses the device can transfer into nNbOfTransferrableLicense; false on
        /// a transport or confirmation failure.
        /// </summary>
        public static bool GetTransferrableRogerLicense(WAPlinkBaseDevice dev, ref byte nNbOfTransferrableLicense, ref LicenseReadFailure failure)
        {
            GetActualLicensesNbReq request = new GetActualLicensesNbReq(dev.HidDevice, dev.Id);
            // Reset first, so every failure path leaves the count at 0.
            nNbOfTransferrableLicense = 0;

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                failure = LicenseReadFailure.NoFailure;
                return false;
            }// if

            GetActualLicensesNbCfm response = new GetActualLicensesNbCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
            {
                // A bad confirmation gives LicenseReadFailed, while a failed write gives
                // NoFailure.
                failure = LicenseReadFailure.LicenseReadFailed;
                return false;
            }// if (response == null || response...)

            nNbOfTransferrableLicense = response.NbOfLicenses;

            return true;
        }//getStatusRogerLicense

        /// <summary>
        /// Asks the device to remove nbOfLicenses licenses; status and failure describe the
        /// outcome, and true only for a valid, non-error confirmation.
        /// </summary>
        public static bool RemoveRogerLicense(WAPlinkBaseDevice dev, byte nbOfLicenses, ref byte status, ref LicenseRemovalFailure failure)
        {
            // status starts at RemovalFailed, so a failed write leaves it there.
            status = (byte)RemoveLicenseStatus.RemovalFailed;
            RemoveLicenseReq request = new RemoveLicenseReq(dev.HidDevice, dev.Id, nbOfLicenses);
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                failure = LicenseRemovalFailure.NoFailure;
                return false;
            }// if

            RemoveLicenseCfm response = new RemoveLicenseCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
            {
                status = response.Status;
                // The device status picks the failure reason; statuses not listed become
                // GenericError.
                switch (status)
                {
                    case (byte)RemoveLicenseStatus.NoLicense: failure = LicenseRemovalFailure.NoLicense; break;
                    case (byte)RemoveLicenseStatus.NoHearingAidConnected: failure = LicenseRemovalFailure.NoHearingAidConnected; break;
                    default: failure = LicenseRemovalFailure.GenericError; break;
                }//switch
                return false;
            }// if (response == null || response.IsError || !response.IsValid)

            status = response.Status;
            return true;
        }//removeLicense
        #endregion

        #region ship mode
        /// <summary>
        /// Sends the ship mode request; true only for a valid, non-error confirmation. The status
        /// and failure parameters are never assigned here and keep whatever the caller passed.
        /// </summary>
        public static bool SetDeviceInShipMode(WAPlinkBaseDevice dev, ref byte status, ref SetShipModedFailure failure)
        {
            SetShipModeReq request = new SetShipModeReq(dev.HidDevice, dev.Id);
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }// if

            SetShipModeCfm response = new SetShipModeCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if (response == null || response.IsError || !response.IsValid)
            {
                // These locals only hold the flags for a debugger and do not change the false
                // result.
                Boolean isError = response.IsError; 
                Boolean isValid= response.IsValid;  
                Boolean isCrcCheck= dev.CrcCheck;

                return false;
            }// if (response == null || response...)

            return true;
        }
        #endregion
    }
}
