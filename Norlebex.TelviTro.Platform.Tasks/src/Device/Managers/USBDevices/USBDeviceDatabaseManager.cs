/*
 * Resets a connected WAPlink device to factory settings and reads formatted information about it
 * from its configuration and an XML layout database. ResetToFactorySettings picks an erase path by
 * device class and platform generation. On one path it reboots through the bootloader, writes
 * default values through WriteFactorySettings and restores the displayed serial number.
 * GetDeviceAvailableItems, GetItemValue and ReadAllInformations find Product elements in the
 * layout file by device type, adding the firmware product name when one is set, and render item
 * values through GetLayoutItem. GetLayoutItem turns one configuration item, addressed as "index"
 * or "index:length", into text.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.USBDevices {
	using System;
	using System.Xml.Linq;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using Norlebex.TelviTro.Platform.Device.Devices.Common;
	using Norlebex.TelviTro.Platform.Device.Devices.Helios;
	using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels;
	using Norlebex.TelviTro.Platform.Device.Interface.Classes;
	using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
	using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
	using Norlebex.TelviTro.Platform.Device.Interface;
	using System.Globalization;

    /// <summary>
    /// ResetToFactorySettings, GetDeviceAvailableItems and ReadAllInformations first check
    /// CurrentDevice against IWAPlinkBaseClass. When it does not match they return an error value,
    /// null or a message, while GetItemValue and GetLayoutItem go straight to GetItem.
    /// </summary>
    public class USBDeviceDatabaseManager : USBDeviceBaseManager {

        #region Enums 

        /// <summary>
        /// Error returned by ResetToFactorySettings() method.
        /// For further informations please look at Interface source code.
        /// </summary>
        public enum ResetToFactoryErrorsEnum {
            /// <summary>
            /// There is no error, device has been reseted to factory.
            /// </summary>
            NO_ERROR,

            /// <summary>
            /// Database or error log couldn't be erased.
            /// </summary>
            ERASE_ERROR,

            /// <summary>
            /// Factory settings for this type of device couldn't be found.
            /// </summary>
            REWRITE_ERROR,

            /// <summary>
            /// Undefined error occured during processing.
            /// </summary>
            INTERNAL_ERROR
        };

        #endregion

        #region Constants

        private const int MaxItemsToDisplay = 12;
        /// <summary>
        /// Used both to zero the total usage time during a factory reset and as the divisor for the
        /// mic mode usage percentages.
        /// </summary>
        private const string TotalUsageTimeItemName = "TotalUsageTime";
        /// <summary>
        /// Read by both layout lookups to choose between the type-only and the type-plus-nameInFW
        /// product filters.
        /// </summary>
        private const ushort IndexOfProductName = 2048;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a device manager handling the database
        /// </summary>
        /// <param name="internalID"></param>
        public USBDeviceDatabaseManager(uint internalID) : base(internalID) {
        }

        #endregion

        /// <summary>
        /// Reset device to factory settings.
        /// </summary>
        /// <param name="countryName">country name which should be loaded as selected country</param>
        /// <returns>ResetToFactoryErrorsEnum value indicating result of method execution</returns>
        public ResetToFactoryErrorsEnum ResetToFactorySettings(string countryName) {
            // A missing device, or one without the WAPlink interface, is reported as
            // INTERNAL_ERROR before anything is erased, so the later casts to IWAPlinkBaseClass
            // cannot fail.
            if (CurrentDevice == null || !(CurrentDevice is IWAPlinkBaseClass)) {
                return ResetToFactoryErrorsEnum.INTERNAL_ERROR;
            }

            // Captured before any erase because the generation 2 and 3 path and the non-Helios
            // path write it back after erasing; generation 1 reads it but never restores it.
            string displayedSerial = GetDisplayedSerialNumber();

            if (CurrentDevice is HeliosDevice) {
                // Helios devices are erased in place according to platform generation and get one
                // reboot into WAPlink at the end; factory settings from the XML file are not
                // written on this path.
                switch (((HeliosDevice)CurrentDevice).platformGeneration) {
                    case 1:
                        // Generation 1 passes true to EraseDatabase only for the two USBRC types
                        // and false for every other type.
                        if (CurrentDevice.Type == ElrotoDeviceType.IWA_USBRC || CurrentDevice.Type == ElrotoDeviceType.IWA_FM_USBRC) {
                            if (!((HeliosDevice)CurrentDevice).EraseDatabase(true)) {
                                return ResetToFactoryErrorsEnum.ERASE_ERROR;
                            }
                        } else {
                            if (!((HeliosDevice)CurrentDevice).EraseDatabase(false)) {
                                return ResetToFactoryErrorsEnum.ERASE_ERROR;
                            }
                        }

                        break;
                    case 2:
                    case 3:
                        // Generations 2 and 3 erase and put back defaults in one call, then write
                        // back the serial captured earlier.
                        if (!((HeliosDevice)CurrentDevice).EraseDatabaseAndPutBackDefaultValues()) {
                            return ResetToFactoryErrorsEnum.ERASE_ERROR;
                        }

                        SetDisplayedSerialNumber(displayedSerial);

                        break;

                    // An unknown generation, for example 4, returns ERASE_ERROR without touching
                    // the device.
                    default:
                        return ResetToFactoryErrorsEnum.ERASE_ERROR;
                }


                // reset the device
                try {
                    // A reboot failure here returns INTERNAL_ERROR even though the erase above has
                    // already completed.
                    RebootDevice(RebootType.WAPLINK);
                } catch (RebootDeviceException) {

                    return ResetToFactoryErrorsEnum.INTERNAL_ERROR;
                }

            } else {
                // memory area errlog
                try {
                    // Non-Helios devices are first rebooted into the bootloader and both memory
                    // areas are erased from there, error log first, then database. Any erase
                    // failure returns ERASE_ERROR at once, with no further reboot.
                    RebootDevice(RebootType.BOOTLOADER);
                } catch (RebootDeviceException) {
                    return ResetToFactoryErrorsEnum.INTERNAL_ERROR;
                }

                if (!EraseMemoryArea("error log", MemoryAreaType.Errorlog)) {
                    return ResetToFactoryErrorsEnum.ERASE_ERROR;
                }

                // memory area database
                if (!EraseMemoryArea("database", MemoryAreaType.Database)) {
                    return ResetToFactoryErrorsEnum.ERASE_ERROR;
                }

                // reset the device
                try {
                    // The reboot into WAPlink comes before WriteFactorySettings, which reads and
                    // writes configuration items through CurrentDevice.
                    RebootDevice(RebootType.WAPLINK);
                } catch (RebootDeviceException) {
                    return ResetToFactoryErrorsEnum.INTERNAL_ERROR;
                }


                // Only a negative result, which WriteFactorySettings returns when any exception is
                // caught, counts as REWRITE_ERROR. A count of 0, including when no entry matches
                // the country, is still treated as success.
                if (WriteFactorySettings(((IWAPlinkBaseClass)CurrentDevice).AccessoryInfo.DeviceType, countryName) < 0) {
                    return ResetToFactoryErrorsEnum.REWRITE_ERROR;
                }

                // The serial is written after the factory values, and a last reboot into WAPlink
                // follows, so this path reboots three times in all.
                SetDisplayedSerialNumber(displayedSerial);

                // reset the device
                try {
                    RebootDevice(RebootType.WAPLINK);
                } catch (RebootDeviceException) {
                    return ResetToFactoryErrorsEnum.INTERNAL_ERROR;
                }
            }

            return ResetToFactoryErrorsEnum.NO_ERROR;
        }

        /// <summary>
        /// Returns list of available WAPlink items for current device.
        /// </summary>
        /// <returns>Dictionary of available WAPlink items</returns>
        public IEnumerable<XElement> GetDeviceAvailableItems() {
            // Returns null when the device lacks the WAPlink interface. configDevice is used
            // without a null check, so the device must implement IConfigurationClass as well.
            IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
            IConfigurationClass configDevice = CurrentDevice as IConfigurationClass;

            if (wapLinkDevice == null) {
                return null;
            }

            // The item at IndexOfProductName holds the firmware product name. When it is present,
            // the layout product must match both the device type and nameInFW.
            ConfigItem prodName = configDevice.ReadData(IndexOfProductName);

            if (prodName != null) {
                using (Stream stream = Database.GetStream(Database.LayoutReadAllInformations_FileName, false)) {
                    // The result is every descendant element, at any depth, of each matching
                    // Product, so several matching Products yield one combined sequence. Equals
                    // compares by value only when Value is a string, and a non-numeric id
                    // attribute throws out of this method.
                    IEnumerable<XElement> prodTree = XDocument.Load(stream).Root.Descendants("Product").Where(query => Convert.ToUInt16(query.Attribute("id").Value) == wapLinkDevice.AccessoryInfo.DeviceType && Equals(query.Attribute("nameInFW").Value, prodName.Value));
                    // No match gives null rather than an empty sequence.
                    if (prodTree.Count() == 0) {
                        return null;
                    }

                    return prodTree.Descendants();
                }

            } else {
                // Without a product name only the numeric id attribute is compared with the device
                // type.
                using (Stream stream = Database.GetStream(Database.LayoutReadAllInformations_FileName, false)) {
                    IEnumerable<XElement> prodTree = XDocument.Load(stream).Root.Descendants("Product").Where(query => Convert.ToUInt16(query.Attribute("id").Value) == wapLinkDevice.AccessoryInfo.DeviceType);
                    if (prodTree.Count() == 0) {
                        return null;
                    }

                    return prodTree.Descendants();
                }
            }
        }

        /// <summary>
        /// Returns formatted information from XML database --> "Information Database --> GetTabInformations"
        /// </summary>
        /// <param name="indexes">Indexes of items to read</param>
        /// <param name="format">Format of output as defined in XML database</param>
        /// <returns>Formatted string</returns>
        public string GetItemValue(string indexes, string format) {
            // Stays "n/a" when nothing can be formatted, for example several indexes with an empty
            // format, or none of the listed items available.
            string retVal = "n/a";

            // indexes is a semicolon list such as "12" or "12;13". Only a single entry may carry a
            // length suffix such as "12:2", because in the multi-index branch Convert.ToUInt16
            // runs on each entry before GetLayoutItem and throws on a suffix.
            string[] idxArr = indexes.Split(';');
            format = format.Replace(@"\", @"\");

            // With one index the item itself is formatted with format, so format holds the
            // placeholder for that single value.
            if (idxArr.Length == 1) {
                retVal = GetLayoutItem(idxArr[0], format) ?? "n/a";
            } else if (idxArr.Length > 1) {
                int availableRecords = 0;
                string[] records = new string[idxArr.Length];

                // Available values are packed to the front of records and missing items are
                // skipped, so placeholders shift. With "12;13;14" and item 13 missing, {0} is item
                // 12, {1} is item 14 and {2} formats as empty.
                foreach (string index in idxArr) {
                    if (GetItem(Convert.ToUInt16(index)) != null) {
                        // Each value is rendered without a format, that is as its trimmed
                        // StringValue, or as a mic usage percentage.
                        records[availableRecords] = GetLayoutItem(index) ?? "n/a";
                        availableRecords++;
                    }
                }

                if ((!string.IsNullOrEmpty(format)) && (availableRecords > 0)) {
                    retVal = string.Format(format, records);
                }
            }

            return retVal;
        }

        /// <summary>
        /// A tooltip containing informations will be returned --> "Information Database --> AllInformations"
        /// </summary>
        /// <returns>string containing informations</returns>
        public string ReadAllInformations() {
            // Any exception, such as a missing attribute or a bad index, ends in the same message
            // text as a device without WAPlink.
            try {
                IWAPlinkBaseClass wapLinkDevice = CurrentDevice as IWAPlinkBaseClass;
                IConfigurationClass configDevice = CurrentDevice as IConfigurationClass;

                if (wapLinkDevice == null) {
                    return "No informations can be read !";
                }

                ConfigItem prodName = configDevice.ReadData(IndexOfProductName);

                // Like GetDeviceAvailableItems, a non-empty product name adds the nameInFW filter,
                // while an empty name selects the device type filter alone. A null prodName
                // throws and ends in the catch.
                if (prodName.Length == 0) {
                    using (Stream stream = Database.GetStream(Database.LayoutReadAllInformations_FileName, false)) {
                        IEnumerable<XElement> prodTree = XDocument.Load(stream).Root.Descendants("Product").Where(query => Convert.ToUInt16(query.Attribute("id").Value) == wapLinkDevice.AccessoryInfo.DeviceType);
                        string tooltip = string.Empty;
                        int availableRecords = 0;
                        // Every descendant of the matching Products becomes one tooltip line and
                        // must carry indexes, format and caption attributes. Each line's value is
                        // computed the same way as in GetItemValue.
                        foreach (XElement tipTree in prodTree.Descendants()) {
                            string retVal = "n/a";

                            string[] idxArr = tipTree.Attribute("indexes").Value.Split(';');
                            string format = tipTree.Attribute("format").Value.Replace(@"\", @"\");

                            if (idxArr.Length == 1) {
                                retVal = GetLayoutItem(idxArr[0], format) ?? "n/a";
                            } else if (idxArr.Length > 1) {
                                int availiableRecords = 0;
                                string[] records = new string[idxArr.Length];

                                foreach (string index in idxArr) {
                                    if (GetItem(Convert.ToUInt16(index)) != null) {
                                        records[availiableRecords] = GetLayoutItem(index) ?? "n/a";
                                        availiableRecords++;
                                    }
                                }

                                if ((!string.IsNullOrEmpty(format)) && (availiableRecords > 0)) {
                                    retVal = string.Format(format, records);
                                }
                            }

                            // availableRecords counts the lines already written, so a line break
                            // goes before every line except the first. With captions Serial and
                            // Firmware the result is "Serial \t v1", CRLF, "Firmware \t v2".
                            if (availableRecords > 0 && availableRecords < prodTree.Descendants().Count()) {
                                tooltip += "\r\n";
                            }

                            // Caption and value are joined by space, tab, space, and a missing
                            // item shows as "n/a".
                            tooltip += string.Format(CultureInfo.InvariantCulture, "{0} \t {1}", tipTree.Attribute("caption").Value, retVal);
                            availableRecords++;
                        }

                        return tooltip;
                    }

                } else {
                    using (Stream stream = Database.GetStream(Database.LayoutReadAllInformations_FileName, false)) {
                        // Lines are built the same way as in the branch above, with the nameInFW
                        // filter added. In both branches no matching Product yields an empty
                        // string.
                        IEnumerable<XElement> prodTree = XDocument.Load(stream).Root.Descendants("Product").Where(query => Convert.ToUInt16(query.Attribute("id").Value) == wapLinkDevice.AccessoryInfo.DeviceType && Equals(query.Attribute("nameInFW").Value, prodName.Value));
                        string tooltip = string.Empty;
                        int availiableRecords = 0;
                        foreach (XElement tipTree in prodTree.Descendants()) {
                            string retVal = "n/a";

                            string[] idxArr = tipTree.Attribute("indexes").Value.Split(';');
                            string format = tipTree.Attribute("format").Value.Replace(@"\", @"\");

                            if (idxArr.Length == 1) {
                                retVal = GetLayoutItem(idxArr[0], format) ?? "n/a";
                            } else if (idxArr.Length > 1) {
                                int availiableRecords1 = 0;
                                string[] records = new string[idxArr.Length];

                                foreach (string index in idxArr) {
                                    if (GetItem(Convert.ToUInt16(index)) != null) {
                                        records[availiableRecords1] = GetLayoutItem(index) ?? "n/a";
                                        availiableRecords1++;
                                    }
                                }

                                if ((!string.IsNullOrEmpty(format)) && (availiableRecords1 > 0)) {
                                    retVal = string.Format(format, records);
                                }
                            }

                            if (availiableRecords > 0 && availiableRecords < prodTree.Descendants().Count()) {
                                tooltip += "\r\n";
                            }

                            tooltip += string.Format(CultureInfo.InvariantCulture, "{0} \t {1}", tipTree.Attribute("caption").Value, retVal);
                            availiableRecords++;
                        }

                        return tooltip;
                    }
                }
            } catch {
                return "No informations can be read !";
            }
        }

        /// <summary>
        /// Write Factory settings stored in FactorySettings.xml to the current device. Returned number represents count of changed parameters.
        /// </summary>
        /// <param name="deviceType">WAPlink type of device</param>
        /// <param name="countryName">country name which should be loaded as selected country</param>
        /// <returns>Count of changed parameters</returns>
        private int WriteFactorySettings(UInt16 deviceType, string countryName) {
            // Returns the number of matching factory entries that name a parameter, 0 when the
            // device has no configuration interface, or -1 when any exception occurs.
            try {
                IConfigurationClass configDevice = CurrentDevice as IConfigurationClass;
                if (configDevice == null) {
                    return 0;
                }

                // Before the XML entries are applied, external audio volume, EasyGain volume and
                // total usage time are set to 0 where the device has them. ChangeType keeps each
                // item's current value type, so an Int32 zero becomes, say, a UInt16 zero. These
                // writes are not counted in the result.
                ConfigItem item = configDevice.GetItem(ExtAudioVolumeItemName);
                if (item != null) {
                    item.Value = Convert.ChangeType(0, item.Value.GetType());
                    configDevice.WriteData(item);
                }
                item = configDevice.GetItem(EasyGainVolumeItemName);
                if (item != null) {
                    item.Value = Convert.ChangeType(0, item.Value.GetType());
                    configDevice.WriteData(item);
                }

                item = configDevice.GetItem(TotalUsageTimeItemName);
                if (item != null) {
                    item.Value = Convert.ChangeType(0, item.Value.GetType());
                    configDevice.WriteData(item);
                }

                using (Stream stream = Database.GetStream(Database.CSSFactorySettings_FileName, false)) {
                    // An entry applies only when country equals countryName exactly, default is
                    // the text "true" and device_type parses to deviceType. An entry missing any
                    // of these three elements throws, and the method returns -1.
                    IEnumerable<XElement> factorySettingTree = XDocument.Load(stream).Root.Descendants("css_entry").Where(query => query.Element("country").Value == countryName && query.Element("default").Value == "true" && Convert.ToUInt16(query.Element("device_type").Value, CultureInfo.InvariantCulture) == deviceType);
                    int changedConfigItems = 0;

                    foreach (XElement cssEntry in factorySettingTree) {
                        if (cssEntry.Element("parameter") != null) {
                            // The count goes up before the item is looked up, so entries for items
                            // the device lacks, and skipped channel entries, still count as
                            // changed.
                            changedConfigItems++;

                            item = configDevice.GetItem(cssEntry.Element("parameter").Value);
                            if (item != null) {
                                // A missing values element gives null, which leaves a non-channel
                                // item unchanged. For a channel item, Split on null throws and the
                                // method returns -1.
                                string factorySettingStr = cssEntry.Element("values") == null ? null : cssEntry.Element("values").Value;
                                bool valueChanged = false;
                                
                                if (item.ItemType == ConfigItemType.Channel) {
                                    Channel channel = new Channel();
                                    // Channel values are "transmitter;receiver;number;band", for
                                    // example "470000;470000;1;2", with each part trimmed and
                                    // parsed. Any other part count skips the entry.
                                    string[] channelArr = factorySettingStr.Split(';');
                                    if (channelArr.Length != 4) {
                                        continue;
                                    }

                                    channel.TransmitterFrequency = Convert.ToUInt32(channelArr[0].Trim());
                                    channel.ReceiverFrequency = Convert.ToUInt32(channelArr[1].Trim());
                                    channel.Number = Convert.ToByte(channelArr[2].Trim());
                                    channel.Band = (ChannelBand)Convert.ToByte(channelArr[3].Trim());

                                    item.Value = channel;
                                    valueChanged = true;
                                } else if (item.Value != null && factorySettingStr != null) {
                                    // The existing value fixes the target type for ChangeType, so
                                    // "5" written to a byte item becomes byte 5. Text that does
                                    // not convert throws and yields -1.
                                    item.Value = Convert.ChangeType(factorySettingStr, item.Value.GetType());
                                    valueChanged = true;
                                } else if (factorySettingStr != null) {
                                    // With no current value there is no type to convert to, so the
                                    // raw string is stored.
                                    item.Value = factorySettingStr;
                                    valueChanged = true;
                                }

                                if (valueChanged) {
                                    configDevice.WriteData(item);
                                }
                            }
                        }
                    }

                    return changedConfigItems;
                }
            } catch {
                return -1;
            }
        }

        /// <summary>
        /// Returns value of requested item stored in layout file. 
        /// Format of returned value is defined by parameters of caller.
        /// </summary>
        /// <param name="itemIndex">required field in CFGLayout</param>
        /// <returns>formatted field from the table or null if not found</returns>
        private string GetLayoutItem(string itemIndex, string format = "") {
            UInt16 idx = 0;
            UInt16 dataLength = 0;
            // itemIndex is "index" or "index:length". Split always returns at least one element,
            // so the index comes from the first part and the length defaults to 0.
            string[] parsedIndex = itemIndex.Split(':');

            idx = parsedIndex != null && parsedIndex.Length >= 1 ? Convert.ToUInt16(parsedIndex[0]) : Convert.ToUInt16(itemIndex);
            dataLength = parsedIndex != null && parsedIndex.Length >= 2 ? Convert.ToUInt16(parsedIndex[1]) : (UInt16)0;

            ConfigItem _item = GetItem(idx);

            // An unknown item gives null, which callers replace with "n/a".
            if (_item == null) {
                return null;
            }

            if (dataLength == 0) {
                // The four mic mode usage times are shown as a share of TotalUsageTime instead of
                // their raw value, and format is ignored for them. For example, 30 of 120 gives
                // 0.25, printed with the invariant culture as "25 %". A missing total, or a zero
                // in either time, gives "0 %".
                if (Array.IndexOf(new string[] { "MicMode0UsageTime", "MicMode1UsageTime", "MicMode2UsageTime", "MicMode3UsageTime" }, _item.Name) >= 0) {
                    ConfigItem totalUsageTimeItem = GetItem(TotalUsageTimeItemName);
                    double usagePercentage = 0;
                    if (totalUsageTimeItem != null) {
                        double usageTimeMics = Convert.ToDouble(_item.Value);
                        double usageTimeTotal = Convert.ToDouble(totalUsageTimeItem.Value);
                        if (usageTimeTotal != 0 && usageTimeMics != 0) {
                            usagePercentage = usageTimeMics / usageTimeTotal;
                        }
                    }
                    return string.Format(CultureInfo.InvariantCulture, "{0:P0}", usagePercentage);
                }

                // Other items use the trimmed StringValue when format is empty, or else format
                // applied to the raw Value with the invariant culture, for example "{0} h".
                if (string.IsNullOrEmpty(format)) {
                    return _item.StringValue.Trim();
                } else {
                    return string.Format(CultureInfo.InvariantCulture, format, _item.Value);
                }
            } else {
                // With a length, a 16- or 32-bit integer item is split into its bytes. Other item
                // types ignore both length and format and return the trimmed StringValue.
                byte[] byteArray;
                switch (_item.ItemType) {
                    case ConfigItemType.S16:
                    case ConfigItemType.U16:
                        byteArray = BitConverter.GetBytes((UInt16)_item.Value);
                        break;
                    case ConfigItemType.S32:
                    case ConfigItemType.U32:
                        byteArray = BitConverter.GetBytes((UInt32)_item.Value);
                        break;
                    default:
                        return _item.StringValue.Trim();
                }
                // BitConverter follows the machine byte order, so on a little-endian machine
                // reversing puts the most significant byte first.
                Array.Reverse(byteArray);

                // The first length-minus-one slots each get one byte, and the last slot gathers
                // all remaining bytes as one number. For a U32 of 0x01020304 with length 2, the
                // slots start as "1" and "2". The last slot then becomes 2*256+3 = 515 and
                // 515*256+4 = 131844, giving "1" and "131844".
                string[] values = new string[dataLength];
                for (int i = 0; i < byteArray.Length; i++) {
                    if (i < dataLength) {
                        values[i] = byteArray[i].ToString();
                    } else {
                        // The running value of the last slot goes back through Int64. A dataLength
                        // larger than the byte count leaves the trailing slots null.
                        long convertedVal = Convert.ToInt64(values[dataLength - 1], CultureInfo.InvariantCulture) * 256 + byteArray[i];
                        values[dataLength - 1] = convertedVal.ToString();
                    }
                }

                // Without a format only slot {0} is printed. A format such as "{0}.{1}" gives
                // "1.131844" for the example above.
                return string.Format(string.IsNullOrEmpty(format) ? "{0}" : format, values);
            }
        }
    }
}
