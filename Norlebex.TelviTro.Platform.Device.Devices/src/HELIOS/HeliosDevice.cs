/*
 * Drives a Helios headset over a HID link using WAPlink commands. Construction sets up the HID
 * report and read timeout and reads the accessory info. For one firmware and hardware combination
 * it then rewrites the radio power configuration item. Most members pass this device to static
 * WAPlinkCommandImpl calls, and configuration items are found by name or index through ConfigItems
 * before being read or written. The erase methods read the "commonVersion" item set and rewrite
 * each writable item as zero or as its parsed default, while the reboot methods set PendingReboot,
 * which together with destructionAsked decides whether Dispose marks the object disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log;
using Norlebex.TelviTro.Platform.Globals;


namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class HeliosDevice : WAPlinkBaseDevice, IConfigurationClass, IWAPlinkBaseClass, IElrotoDevice, IConfigurationInspectionClass,
                                        IHeliosUsageLogClass, IRebootClass, IOverlayClass, IHeliosFirmwareInfoClass, IDisposable, IDisposableWithACleanShutdown
    {
#region Members
		
		/// <summary>
		/// Names passed to ConfigItems.GetItem to find the network id, radio power index and
		/// hardware version items; every caller here checks the lookup result for null.
		/// </summary>
		const string NetworkIdItemName = "NetworkId";
        const string PowerIdxItemName = "RadioPowerIdx";
        const string HardwareVersionItemName = "hardwareVersion";
        
        /// <summary>
        /// In this class, isDisposed is set only by Dispose and destructionAsked only by the
        /// finalizer.
        /// </summary>
        protected bool isDisposed;
        protected bool destructionAsked;

        #endregion

        #region Constructors
        /// <summary>
        /// The device is contacted during construction. Report ID 2 and a read timeout of 500 are
        /// applied first, then accessory info is requested.
        /// </summary>
        internal HeliosDevice(Interface.Protocols.HID.HidDevice hidDevice)
            : base(hidDevice)
        {
            // Cleared so that Dispose can take effect later; RebootInMode sets it back to true.
            PendingReboot = false;
            HidDevice.ReportID = 2;
            hidDevice.ReadTimeout = 500;

            // The accessory info query runs after the HID settings above have been applied.
            accessoryInfo = WAPlinkCommandImpl.GetAccessoryInfo(this);
            if (accessoryInfo == null)
            {
                // When the query returns null, a placeholder built from fixed values is used, so
                // accessoryInfo is never left null. The firmware workaround is skipped because
                // there is no real version to check.
                accessoryInfo = new AccessoryInfo(10, 1, 1, 1, 1, 1, 1, "", 1);
            }
            else
            {
                // The workaround's bool result is ignored; construction continues whether or not
                // the radio power rewrite succeeded.
                this.Fix_2_0_9808Bug(hidDevice, accessoryInfo);
            }

            // CRC checking is turned off only after the workaround, whose own reads and writes
            // pass false for the CRC flag explicitly.
            CrcCheck = false;
        }

        /// <summary>
        /// Sets destructionAsked before calling Dispose, because Dispose changes nothing unless
        /// that flag is true.
        /// </summary>
        ~HeliosDevice()
        {
            destructionAsked = true;
            Dispose();
        }

		#endregion

		#region IElrotoDevice Members

        public override Interface.Classes.ElrotoDeviceType Type
        {
            // The same type is reported for every instance, whatever accessory info was read.
            get { return ElrotoDeviceType.HEADSET_GENERIC_HELIOS; }
        }

        public override string TypeDescription
        {
            get { return "Generic Helios"; }
        }

        #endregion

        #region ILayoutClass Members

        /// <summary>
        /// Fixed layout versions. ReadDataFromInternalDescription passes these two values to
        /// ConfigItems.GetItem, not its own layoutVersion and commonLayoutVersion arguments.
        /// </summary>
        public int LayoutVersion
        {
            get { return 0; }
        }

        #endregion

        #region ILayoutClass Members

        public int commonLayoutVersion
        {
            get { return 1; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Outputs device type and serial number.
        /// </summary>
        public override string ToString()
        {
            // Two spaces separate the type name from the serial number, which is read through the
            // AccessoryInfo property.
            return "Generic Helios  " + AccessoryInfo.DeviceSerialNumber;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only sets a flag; nothing is released or sent to the device. A direct call outside the
        /// finalizer leaves isDisposed false because destructionAsked is still false, and after any
        /// RebootInMode call PendingReboot stays true, so isDisposed is never set.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed && !PendingReboot && destructionAsked)
            {
                isDisposed = true;
            }
        }
        #endregion

        #region IDisposableWithACleanShutdown Members

        /// <summary>
        /// Sends StopSynchro to the device through WAPlinkCommandImpl; it does not change
        /// isDisposed or PendingReboot.
        /// </summary>
        public void DisposeWithACleanShutdown()
        {
            WAPlinkCommandImpl.StopSynchro(this);
        }
        #endregion

        #region Workaround for HeliosFW 2.0.9808 bug

        /// <summary>
        /// Returns false only when the hardware version cannot be read or the power rewrite fails.
        /// Every other path returns true, including other device types, other versions, a missing
        /// power item or a failed read.
        /// </summary>
        private bool Fix_2_0_9808Bug(HidDevice hidDev, AccessoryInfo accInfo)
        {
            if (accInfo.DeviceType == 1041)
            {
                ushort harwareVersion = this.GetHardwareVersion();
                // GetHardwareVersion returns 0 when the item is missing or the read fails, so 0
                // stops the check with false.
                if (harwareVersion == 0)
                {
                    return false;
                }
                // The version fields must be exactly 2, 0, 38 and 80, with hardware version at
                // most 1024. For example, bytes 0x00, 0x04 give 0x0400, which is 1024 and
                // qualifies.
                if (accInfo.VersionMajor == 2 && accInfo.VersionIntermediate == 0 && accInfo.VersionMinor == 38 && accInfo.VersionDev == 80 && harwareVersion <= 1024)
                {
                    ConfigItem powerItem = ConfigItems.GetItem(this, PowerIdxItemName);
                    if (powerItem != null)
                    {
                        // The current value is read without CRC checking. The rewrite happens only
                        // when the first data byte is 0, so a device already holding a nonzero
                        // index is left alone.
                        ConfigItem currentCfg = this.ReadData(powerItem.Index, false);
                        if (currentCfg != null && currentCfg.Data[0] == 0)
                        {
                            // 0xFF is set through Value and written back without CRC checking; a
                            // failed write is the only failure this branch reports.
                            byte radioPowerIdx = 0xFF;
                            currentCfg.Value = radioPowerIdx;
                            if (this.WriteData(currentCfg, false) == false)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A power item missing from the description is not treated as a failure.
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 when the item is not described or the read returns null; the caller treats 0
        /// as unreadable.
        /// </summary>
        private ushort GetHardwareVersion()
        {
            ConfigItem item = ConfigItems.GetItem(this, HardwareVersionItemName);
            if (item != null)
            {
                ConfigItem currentCfg = this.ReadData(item.Index, false);
                if (currentCfg != null)
                {
                    byte[] data = currentCfg.Data;
                    // The first two data bytes form a little-endian value, so the data must hold
                    // at least two bytes. Bytes 0x10, 0x02 give 0x0210, which is 528.
                    ushort version = (ushort)((data[0] & 0xff) + ((data[1] & 0xff) << 8));
                    return version;
                }
            }
            return 0;
        }
        #endregion

        #region IWAPlinkBaseClass Members

        /// <summary>
        /// Delegates to WAPlinkCommandImpl, which fills currentNetworkId.
        /// </summary>
        public override bool NewNet(uint networkId, out uint currentNetworkId)
        {
            return WAPlinkCommandImpl.NewNet(this, networkId, out currentNetworkId);
        }
        #endregion

        /// <summary>
        /// Returns false if any write failed, and in that case Bluetooth pairing is left untouched.
        /// Otherwise it returns the result of clearing the pairing when bClearBluetoothPairing is
        /// true, or true when it is not.
        /// </summary>
        public bool EraseDatabase(bool bClearBluetoothPairing)
        {
            int nbDeviceErrors;
     
            // Get a list of item to be cleared : those of CommonVersion and DeviceSpecific types
            List<ushort> itemsToBeCleared = new List<ushort>();
            // The "commonVersion" indexes are sorted ascending and read in one ReadData call. An
            // empty set skips straight to the pairing step.
            itemsToBeCleared.AddRange(ConfigItems.GetItemIndexes(this, "commonVersion", true));
            if (itemsToBeCleared != null && itemsToBeCleared.Count > 0)
            {
                itemsToBeCleared.Sort();
                // Get item from the indexes get previously
                IList<ConfigItem> items = ReadData(itemsToBeCleared);
                nbDeviceErrors = 0;
                // Erase all of them
                foreach (ConfigItem item in items)
                {
                    // Read-only items and DisplayedSerialNumber are kept. The rest are zeroed by
                    // the runtime type of the value that was read, so each item must come back
                    // with a non-null Value.
                    if (item.IsReadOnly == false)
                    {
                        if (item.Name != "DisplayedSerialNumber")
                        {
                            Type valueType = item.Value.GetType();
                            if (valueType.FullName == "System.Byte[]")
                            {
                                // Byte arrays and strings are sized from item.Length: a 4-byte
                                // item becomes {0,0,0,0} and a 4-character string item becomes
                                // four NUL characters. Other arrays keep the length of their
                                // current value.
                                byte[] buff = new byte[item.Length];
                                item.Value = buff;
                            }
                            else if (valueType.FullName == "System.String")
                            {
                                item.Value = new string('\0', item.Length);
                            }
                            else if (valueType.IsArray)
                            {
                                item.Value = Array.CreateInstance(valueType.GetElementType(), ((Array)item.Value).Length);
                            }
                            else
                            {
                                // Scalars get zero converted to their own type, so a UInt16 item
                                // is written as (ushort)0, not as an int.
                                item.Value = Convert.ChangeType(0, valueType);
                            }
                            // Each write is attempted even after an earlier one failed; failures
                            // are only counted.
                            bool bOK = WriteData(item);

                            if (bOK == false)
                            {
                                nbDeviceErrors++;
                            }
                        }
                    }
                }
                if (nbDeviceErrors > 0)
                {
                    // We had trouble somewhere
                    return false;
                }
            }

            // Clear Bluetooth Pairing
            if (bClearBluetoothPairing == true)
            {
                bool bOK = WAPlinkCommandImpl.BluetoothClearPairing(this);
                return bOK;
            }
            return true;
        }

        /// <summary>
        /// Walks the same item set as EraseDatabase. Items with a default value are rewritten with
        /// that default, parsed from its string, and Bluetooth pairing is never touched. A badly
        /// formed hex byte in a byte-array default returns false at once; items not yet processed
        /// are left unwritten and earlier writes stay in place.
        /// </summary>
        public bool EraseDatabaseAndPutBackDefaultValues()
        {
            int nbDeviceErrors;

            // Get a list of item to be cleared : those of CommonVersion and DeviceSpecific types
            List<ushort> itemsToBeCleared = new List<ushort>();
            itemsToBeCleared.AddRange(ConfigItems.GetItemIndexes(this, "commonVersion", true));
            if (itemsToBeCleared != null && itemsToBeCleared.Count > 0)
            {
                itemsToBeCleared.Sort();
                // Get item from the indexes get previously
                IList<ConfigItem> items = ReadData(itemsToBeCleared);
                nbDeviceErrors = 0;
                // Erase all of them
                foreach (ConfigItem item in items)
                {
                    if (item.IsReadOnly == false)
                    {
                        // The DisplayedSerialNumber exclusion applies only in this no-default
                        // branch, so an item with that name that has a default value is rewritten
                        // with it.
                        if (!(item.HasADefaultValue))
                        {
                            if (item.Name != "DisplayedSerialNumber")
                            {
                                Type valueType = item.Value.GetType();
                                if (valueType.FullName == "System.Byte[]")
                                {
                                    byte[] buff = new byte[item.Length];
                                    item.Value = buff;
                                }
                                else if (valueType.FullName == "System.String")
                                {
                                    item.Value = new string('\0', item.Length);
                                }
                                else if (valueType.IsArray)
                                {
                                    item.Value = Array.CreateInstance(valueType.GetElementType(), ((Array)item.Value).Length);
                                }
                                else
                                {
                                    item.Value = Convert.ChangeType(0, valueType);
                                }
                                bool bOK = WriteData(item);

                                if (bOK == false)
                                {
                                    nbDeviceErrors++;
                                }
                            }
                        }
                        else
                        {
                            Type valueType = item.Value.GetType();
                            if (valueType.FullName == "System.Byte[]")
                            {
                                // Byte-array defaults are comma-separated. An element is hex if it
                                // starts with 0x after its leading spaces are trimmed, otherwise
                                // it is decimal. For an 8-byte item, "0x1A, 20" gives {0x1A, 20,
                                // 0, 0, 0, 0, 0, 0}; the list must not hold more elements than
                                // item.Length.
                                string[] tmp = item.DefaultValue.Split(',');
                                byte[] buff = new byte[item.Length];
                                int index = 0;
                                foreach (string element in tmp)
                                {
                                    string tmpElement = element.TrimStart(' ');
                                    if (tmpElement.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                    {
                                        bool bParseOK = Byte.TryParse(tmpElement.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out buff[index]);
                                        if (!bParseOK)
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the hex path, Byte.Parse throws instead of
                                        // returning false on text it cannot parse.
                                        buff[index] = Byte.Parse(element);
                                    }
                                    index++;
                                }
                                item.Value = buff;
                            }
                            else
                            {
                                // Scalar defaults with a 0x prefix are parsed as hex in their own
                                // type. Without the prefix they fall through to the default case.
                                switch (valueType.FullName)
                                {
                                    case "System.Byte":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            Byte val;
                                            bool bParseOK = Byte.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                // If the hex parse fails, the value read from the
                                                // device stays in place and is still written back
                                                // below.
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.Int16":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            Int16 val;
                                            bool bParseOK = Int16.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.Int32":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            Int32 val;
                                            bool bParseOK = Int32.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.UInt16":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            UInt16 val;
                                            bool bParseOK = UInt16.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.UInt16[]":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            // Every comma-separated element is expected to carry a
                                            // 0x prefix, which Substring(2) strips after leading
                                            // spaces are trimmed. The array gets one slot per
                                            // element, not item.Length. Elements that fail to
                                            // parse are skipped without advancing the slot, so
                                            // "0x0001, zz, 0x0003" gives {1, 3, 0}.
                                            string[] tmp = item.DefaultValue.Split(',');
                                            if (tmp.Length == 0)
                                            {
                                                break;      // case of Upgrade zone cleared
                                            }
                                            item.Value = new UInt16[tmp.Length];
                                            int element = 0;
                                            foreach (string tmpElement in tmp)
                                            {
                                                UInt16 val;
                                                bool bParseOK = UInt16.TryParse(tmpElement.TrimStart(' ').Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                                if (!bParseOK)
                                                {
                                                    continue;
                                                }
                                                ((UInt16[])(item.Value))[element] = val;
                                                element++;
                                            }
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.UInt32":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            UInt32 val;
                                            bool bParseOK = UInt32.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    case "System.SByte":
                                        if (item.DefaultValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) == true)
                                        {
                                            sbyte val;
                                            // Hex parsing of a signed type reads the top bit as
                                            // the sign, so "0x80" gives -128 here; likewise
                                            // "0xFFFF" gives -1 in the Int16 case.
                                            bool bParseOK = SByte.TryParse(item.DefaultValue.Substring(2), NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out val);
                                            if (!bParseOK)
                                            {
                                                break;
                                            }
                                            item.Value = val;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                        break;
                                    default:
                                        // Handles decimal numbers, strings and any other type.
                                        // Convert.ChangeType parses with the current culture and
                                        // throws on text that does not fit the type.
                                        item.Value = Convert.ChangeType(item.DefaultValue, valueType);
                                        break;
                                }
                            }
                            // Every defaulted item is written, including one whose hex parse
                            // failed above.
                            bool bOK = WriteData(item);

                            if (bOK == false)
                            {
                                nbDeviceErrors++;
                            }
                        }
                    }
                }
                if (nbDeviceErrors > 0)
                {
                    // We had trouble somewhere
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the item from ConfigItems without reading it from the device, sets it to zero in
        /// its own value type and writes it. Returns false when no NetworkId item is described.
        /// </summary>
        public bool ResetNetworkId()
        {
            ConfigItem networkIdItem = ConfigItems.GetItem(this, NetworkIdItemName);
            if (networkIdItem != null)
            {
                networkIdItem.Value = Convert.ChangeType(0, networkIdItem.Value.GetType());
                return WriteData(networkIdItem);
            }
            return false;
        }

		#region IRebootClass Members

        public bool RebootInMode(RebootType type)
        {
            // PendingReboot is set before any command is sent, so it stays true even if the commit
            // or the reboot fails.
            PendingReboot = true;
            bool bCR;
            switch (type)
            {
                case RebootType.RT_NORMAL:
                case RebootType.RT_FACTORY_RESET:
                case RebootType.RT_FACTORY_RESET_IOHANDLE_OPENED:
                    // All flash partitions are committed first, and the reboot is sent only if the
                    // commit succeeds.
                    bCR = WAPlinkCommandImpl.CommitData(this, FlashPartitionType.FPT_ALL);
                    if (bCR == true)
                    {
                        bCR = WAPlinkCommandImpl.RebootInMode(this, (byte)type, false);       // "Normal" reboot does not need to be in "Firmware Mode"
                    }
                    break;
                // Any other reboot type is replaced by RT_NORMAL, still after a full commit.
                default:
                    bCR = WAPlinkCommandImpl.CommitData(this, FlashPartitionType.FPT_ALL);
                    if (bCR == true)
                    {
                        bCR = WAPlinkCommandImpl.RebootInMode(this, (byte)RebootType.RT_NORMAL, false);       // "Normal" reboot does not need to be in "Firmware Mode"
                    }
                    break;
            }
            return bCR;
        }

        /// <summary>
        /// Unlike the single-argument overload, this one sends no CommitData before the reboot, and
        /// bLeaveIOHandleOpened is passed through unchanged.
        /// </summary>
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            PendingReboot = true;
            bool bCR;
            switch (type)
            {
                case RebootType.RT_NORMAL:
                case RebootType.RT_FACTORY_RESET:
                case RebootType.RT_FACTORY_RESET_IOHANDLE_OPENED:
                    bCR = WAPlinkCommandImpl.RebootInMode(this, (byte)type, bLeaveIOHandleOpened);
                    break;
                default:
                    bCR = WAPlinkCommandImpl.RebootInMode(this, (byte)RebootType.RT_NORMAL, bLeaveIOHandleOpened);
                    break;
            }
            return bCR;
        }

        #endregion

        #region Configuration Firmware 

        /// <summary>
        /// FWVersion is filled from the image file and nbOfSteps from its progress-state table.
        /// Returns true only when both engine calls succeed and the table contains a zero entry.
        /// </summary>
        public bool GetInfoAboutHeliosFile(FileInfo file, int targetedDllGeneration, ref string FWVersion, ref uint nbOfSteps)
        {
            IHeliosEngine myEngine = new HeliosEngine(targetedDllGeneration);
            HeliosEngineReturnCode status = myEngine.getHeliosImageInfos(file.FullName, ref FWVersion);
            if (status == Interface.Classes.HeliosEngineReturnCode.HERC_NO_ERROR)
            {
                // The engine fills this 20-entry progress table by reference.
                uint[] info = new uint[20];
                status = myEngine.getAllProgressStates(file.FullName, ref info);
                if (status == Interface.Classes.HeliosEngineReturnCode.HERC_NO_ERROR)
                {
                    bool bFound = false;
                    byte step = 0;
                    //calculate nb of steps 
                    for (step = 0; step < info.Length && bFound == false; step++)
                    {
                        if (info[step] == 0)
                        {
                            bFound = true;
                        }
                    }

                    if (bFound == true)
                    {
                        // The loop's step++ runs once more after the first zero is found, hence
                        // the -1. For {5, 7, 0, ...}, step ends at 3 and nbOfSteps is 2; a zero in
                        // the first entry gives 0 with true.
                        nbOfSteps = step - 1u;
                        return true;
                    }
                    else
                    {
                        // Reached when no zero is found in all 20 entries. When an engine call
                        // fails instead, nbOfSteps is left as the caller passed it.
                        nbOfSteps = 0;
                        return false;
                    }
                }
            }
            return false;
        }
		#endregion

		#region Read Write function dedicated to DeviceStudio

        /// <summary>
        /// Builds items from description lookups in ConfigItems rather than from a
        /// WAPlinkCommandImpl read, and skips indexes with no description. Returns null for a null
        /// or empty collection; otherwise the list may be empty.
        /// </summary>
        public IList<ConfigItem> ReadDataFromInternalDescription(ICollection<ushort> types, int layoutVersion, int commonLayoutVersion)
        {
            List<ConfigItem> items = new List<ConfigItem>();

            if (types != null && types.Count > 0)
            {
                foreach (ushort t in types)
                {
                    ConfigItem itemConf = ConfigItems.GetItem(this.AccessoryInfo.DeviceType,
                                                                this.LayoutVersion,
                                                                this.commonLayoutVersion,
                                                                t);
                    if (itemConf != null)
                    {
                        items.Add(itemConf);
                    }
                }
                return items;
            }
            return null;
        }

        public IList<ConfigItem> ReadData(ICollection<ushort> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            // The indexes go to WAPlinkCommandImpl as given; EraseDatabase sorts them before
            // calling this overload.
            return WAPlinkCommandImpl.ReadData(this, types);
        }

        public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep, int totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            // Same read as above, but the percentage, step counters and callback go to
            // WAPlinkCommandImpl for progress reporting.
            return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
        }

        public ConfigItem ReadData(ushort type)
        {
            return WAPlinkCommandImpl.ReadData(this, type);
        }

        public ConfigItem ReadData(ushort type, bool bCRCCheck)
        {
            // The firmware workaround and GetHardwareVersion call this overload with false to read
            // without CRC checking.
            return WAPlinkCommandImpl.ReadData(this, type, bCRCCheck);
        }

        public int WriteData(ICollection<ConfigItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            // Only the collection itself is checked for null; the int result comes straight from
            // WAPlinkCommandImpl.
            return WAPlinkCommandImpl.WriteData(this, items);
        }

        public bool WriteData(ConfigItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return WAPlinkCommandImpl.WriteData(this, item);
        }

        public bool WriteData(ConfigItem item, bool bCRCCheck)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return WAPlinkCommandImpl.WriteData(this, item, bCRCCheck);
        }
        
        public bool CommitData(FlashPartitionType type)
        {
            // RebootInMode(RebootType) calls WAPlinkCommandImpl.CommitData with FPT_ALL directly
            // rather than through this method.
            return WAPlinkCommandImpl.CommitData(this, type);
        }
		#endregion

		#region IHeliosUsageLogClass Members

        /// <summary>
        /// Returns hibernate time and ON USB time logged by the device
        /// </summary>
        /// <param name="startPosition">
        /// Start position to get logs : startPosition = 0 means that the first log will get the first available one 
        /// (that is not necessary the first one logged)
        /// </param>
        /// <param name="count">
        /// Maximum number of logs returned
        /// </param>
        /// <returns>
        /// Returns a list of HeliosUsageTimeRecord
        /// Warning : if the request command is not implemented by FW, the IList<HeliosUsageTimeRecord> will
        /// contain 2 elements with only one value : 0x00000..., if the resquest has not timed out
        /// this depends to the FW service that replies first
        /// </returns>
        public IList<HeliosUsageTimeRecord> GetUsageTimeLogs(int startPosition, int count)
        {
            // startPosition and count are passed through without any range check here.
            return WAPlinkCommandImpl.HeliosGetUsageTimeLogs(this, startPosition, count);
        }

        public bool EraseUsageTimeLogs()
        {
            // The bool result is passed straight back from WAPlinkCommandImpl.EraseUsageTimeLogs.
            return WAPlinkCommandImpl.EraseUsageTimeLogs(this);
        }
        #endregion

        #region IOverlayClass Members

        public Overlay LoadOverlay(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            // The overlay is built on the same HidDevice object this device uses, including the
            // ReportID of 2 set in the constructor.
            return new Overlay(this.HidDevice, fileName);
        }

        #endregion

    }
}
