/*
 * Reads and writes device configuration parameters and converts each database item description
 * (ConfigItem) into an SCADevData record. Every public read or write first checks its arguments
 * and then checks the device type against the USB and wireless type lists. Wired devices are
 * handled through their connection object or, when none is set, through their stored description.
 * Wireless devices are handled through a relay device and an IDeviceAccessorService. Two mappings
 * turn the running assembly version or a firmware version into a parameter version byte. Each
 * failure is raised as an SCAException whose Failure code names the kind of problem.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Norlebex.TelviTro.Platform.Tasks.Device {

    /// <summary>
    /// The two device-type arrays are the only instance fields, and no method in this class assigns
    /// to them.
    /// </summary>
    public class SCAParametersService : ISCAParametersService {

        #region Constant(s)

        #region List of indexes known by SCA SW

        // 0x0800: Product name
        private const ushort productNameIdx = 0x0800;
        // 0x0802: Displayed serial number
        private const ushort displayedSNIdx = 0x0802;
        // 0x0804: Firmware version
        private const ushort firmwareVersionIdx = 0x0804;
        // 0x0810: Hardware version
        private const ushort hardwareVersionIdx = 0x0810;
        // 0x0814: Client name
        private const ushort clientNameIdx = 0x0814;
        // 0x0815: Client first name
        private const ushort clientFirstNameIdx = 0x0815;
        // 0x08C7: Demonstration mode
        private const ushort micDemoModeIdx = 0x08C7;
        // 0x08DF: Display the number of cycles completed by the battery, read-only
        private const ushort DisplayNumberOfChargeCyclesIdx = 0x08DF;
        // 0x08E0: Battery charge cycles counter reset, Write-Only
        private const ushort BatteryChargeCyclesResetIdx = 0x08E0;

        #endregion

        #region Device type allowed to support writings

        /// <summary>
        /// A device type must be in this list to be read or written as a wired device. In the
        /// wireless methods, the relay device's type must also be in this list.
        /// </summary>
        private ushort[] usbDeviceTypes = new ushort[] { 1072 };
        /// <summary>
        /// A device type must be in this list to be read or written through a relay. For example,
        /// type 1074 with a relay of type 1072 is accepted, while type 1074 with a relay of type
        /// 1070 is rejected.
        /// </summary>
        private ushort[] wirelessDeviceTypes = new ushort[] { 1070, 1074, 1075, 1085 };

        #endregion

        #region Utility Functions

        /// <summary>
        /// Exposes the private index constant so that callers can pass it as paramIndex to
        /// SCA_WriteIndividualSpecialParameterToUSBDevice. The two getters below do the same for
        /// their constants.
        /// </summary>
        public ushort SCA_getMicDemoModeIndex() {
            return micDemoModeIdx;
        }

        public ushort SCA_getBatteryChargesCycleResetIndex() {
            return BatteryChargeCyclesResetIdx;
        }

        public ushort SCA_getDisplayNumberOfChargeCyclesIndex() {
            return DisplayNumberOfChargeCyclesIdx;
        }

        #endregion

        #endregion

        #region public Utility function(s)
        /// <summary>
        /// This function write the selected parameter to the device (wired connection only) 
        /// </summary>
        public void SCA_WriteIndividualSpecialParameterToUSBDevice(IDevice device, UInt16 paramIndex, Object value) {
            // Check device types :
            if ((value == null) || (device == null)) {
                // Both null checks add to one message before the throw, so a call with both
                // arguments null reports both problems together.
                StringBuilder sb = new StringBuilder();
                if (value == null)
                    sb.AppendFormat(" The parameter 'value' is not allocated.");
                if (device == null)
                    sb.AppendFormat(" The parameter 'device' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            // device.device is the connection object that is later cast to IConfigurationClass,
            // and a wired write cannot proceed without it.
            if (device.device == null) {
                StringBuilder sb = new StringBuilder();
                if (device.device == null)
                    sb.AppendFormat(" The parameter 'device.device' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            if (usbDeviceTypes.Contains(device.Type) == true) {
                IConfigurationClass configItemClass = (device.device as IConfigurationClass);

                // Asks the configuration database for the indexes known for this connected device.
                // A null result means no description could be loaded, and it is reported as
                // PARAMETERSINITFAILED.
                ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(configItemClass, "", true);
                if (collection == null) {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", device.Type, device.Id);
                    throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                }

                List<UInt16> idxList = new List<UInt16>();
                idxList.AddRange(collection);
                // If paramIndex is not among the known indexes, the method returns without writing
                // anything and without raising an error.
                idxList.Sort();

                // check if we can write it
                if (idxList.Contains(paramIndex) == true) {

                    // Fetches the item description by device type with the fixed arguments 0 and
                    // 1. Every type-based lookup in this class uses that same pair.
                    ConfigItem cfgItem = ConfigItems.GetItem(device.Type, 0, 1, paramIndex);
                    // update item with the wanted value
                    if (cfgItem.IsReadOnly == false) {

                        // The value is assigned as given, with no conversion here, so whether it
                        // fits the item's type is left to WriteData.
                        cfgItem.Value = value;

                        // Write description on device
                        if ((configItemClass.WriteData(cfgItem) == false)) {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(" The parameter 'scaData' with idx={0} couldn't be written.", paramIndex);
                            throw new SCAException(SCAException.Failure.PARAMETERSWRITIINGFAILED, sb.ToString());
                        }
                    }
                    else {
                        // Writing to a read-only index is rejected with GENERAL and an empty
                        // message.
                        StringBuilder sb = new StringBuilder();
                        throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
                    }
                }
            }
            else {
                // Any type outside usbDeviceTypes is rejected here, so wireless types such as 1070
                // must use the wireless write instead.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" the targeted device type '{0}' is not supported by SCA.", device.Type);
                throw new SCAException(SCAException.Failure.WRONGDEVICETYPE, sb.ToString());
            }
        }

        /// <summary>
        /// This function writes the wired selected device parameters : to be removed when send/receive parameters will be ok.
        /// </summary>
        public void SCA_WriteParametersToUSBDevice(IDevice device, IList<ISCADevData> data) {

            // Check device types :
            if ((data == null) || (device == null)) {
                // The empty-list and missing-connection messages are added only when data or
                // device was null. When both are present, those cases are caught by the next check
                // instead.
                StringBuilder sb = new StringBuilder();
                if (data == null)
                    sb.AppendFormat(" The parameter 'data' is not allocated.");
                if (device == null)
                    sb.AppendFormat(" The parameter 'device' is not allocated.");
                if ((data != null) && (data.Count == 0))
                    sb.AppendFormat(" The parameter 'data' is empty.");
                if (device != null && device.device == null)
                    sb.AppendFormat(" The parameter 'device.device' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }


            // With both arguments present, an empty list or a missing connection fails here. For
            // example, three items and a null device.device produce only the device.device
            // message.
            if ((data.Count == 0) || (device.device == null)) {
                StringBuilder sb = new StringBuilder();
                if (data.Count == 0)
                    sb.AppendFormat(" The parameter 'data' is empty.");
                if (device.device == null)
                    sb.AppendFormat(" The parameter 'device.device' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            if (usbDeviceTypes.Contains(device.Type) == true) {
                IConfigurationClass configItemClass = (device.device as IConfigurationClass);

                ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(configItemClass, "", true);
                if (collection == null) {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", device.Type, device.Id);
                    throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                }

                List<UInt16> idxList = new List<UInt16>();
                idxList.AddRange(collection);
                idxList.Sort();
                // foreach casts every ISCADevData element to SCADevData, so the list must hold
                // that concrete type. Entries with an empty name, an index unknown to the device,
                // or the read-only flag are skipped without any error.
                foreach (SCADevData scaData in data) {
                    if ((scaData.paramName != null) && (scaData.paramName.Length > 0)) {
                        // Check if the index exist and if readonly access
                        if ((idxList.Contains(scaData.paramIndex) == true) && (scaData.paramIsReadOnly == false)) {
                            ConfigItem cfgItem = ConfigItems.GetItem(device.Type, 0, 1, scaData.paramIndex);
                            // The entry's version must equal the description's SCA_version read as
                            // a number. For example, paramVersion 2 against "2" is written, but
                            // against "3" PARAMETERVERSIONDIFFER is thrown. Entries already
                            // processed stay written, because each item is written on its own and
                            // nothing here undoes earlier writes.
                            if (scaData.paramVersion == Convert.ToUInt32(cfgItem.SCA_version)) {

                                // update item with the wanted value
                                cfgItem.Value = scaData.paramValue;

                                // Write description on device
                                if ((configItemClass.WriteData(cfgItem) == false)) {
                                    // A failed write stops the loop, so the entries after the
                                    // failing one are not attempted.
                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendFormat(" The parameter 'scaData' with idx={0} name='{1}' couldn't be written.", scaData.paramIndex, scaData.paramName);
                                    throw new SCAException(SCAException.Failure.PARAMETERSWRITIINGFAILED, sb.ToString());
                                }
                            }
                            else {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(" The parameter 'scaData' with idx={0} name='{1}' has a version='{2}' which doesn't match with the DB description version='{3}' (SCA needs to be updated !).", scaData.paramIndex, scaData.paramName, scaData.paramVersion, cfgItem.SCA_version);
                                throw new SCAException(SCAException.Failure.PARAMETERVERSIONDIFFER, sb.ToString());
                            }
                        }
                    }
                }
            }
            else {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" the targeted device type '{0}' is not supported by SCA.", device.Type);
                throw new SCAException(SCAException.Failure.WRONGDEVICETYPE, sb.ToString());
            }
        }


        /// <summary>
        /// This function writes the wireless selected device parameters : to be removed when send/receive parameters will be ok.
        /// </summary>
        public void SCA_WriteParametersToWirelessDevice(IDevice deviceToWrite, IDeviceAccessorService deviceAccessorService, IList<ISCADevData> data) {

            // Check device types :
            if ((data == null) || (deviceToWrite == null) || (deviceAccessorService == null)) {
                // deviceAccessorService is required here because it performs the actual write to
                // the wireless device.
                StringBuilder sb = new StringBuilder();
                if (data == null)
                    sb.AppendFormat(" The parameter 'data' is not allocated.");
                if (deviceToWrite == null)
                    sb.AppendFormat(" The parameter 'deviceToWrite' is not allocated.");
                if (deviceAccessorService == null)
                    sb.AppendFormat(" The parameter 'deviceAccessorService' is set at null.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            // The device must report a relay (RelayDM), and the next check also requires that
            // relay's type to be in usbDeviceTypes.
            if ((data.Count == 0) || (deviceToWrite.RelayDM == null)) {
                StringBuilder sb = new StringBuilder();
                if (deviceToWrite.RelayDM == null)
                    sb.AppendFormat(" The parameter 'deviceToWrite.RelayDM' is set at null.");
                if (data.Count == 0)
                    sb.AppendFormat(" The parameter 'data' is empty.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            if ((wirelessDeviceTypes.Contains(deviceToWrite.Type) == true) && (usbDeviceTypes.Contains(deviceToWrite.RelayDM.Type) == true)) {


                // Unlike the wired write, the indexes come from the device type's description and
                // not from a live connection.
                ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(deviceToWrite.Type, 0, 1, "", true);
                if (collection == null) {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", deviceToWrite.Type, deviceToWrite.Id);
                    throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                }

                List<UInt16> idxList = new List<UInt16>();
                idxList.AddRange(collection);
                idxList.Sort();
                // The same cast rule applies: every element must be an SCADevData.
                foreach (SCADevData scaData in data) {

                    // check if we can write it
                    if ((scaData.paramName != null) && (scaData.paramName.Length > 0) && (idxList.Contains(scaData.paramIndex) == true) && (scaData.paramIsReadOnly == false)) {
                        // Only the client name index is acted on. Other writable entries,
                        // including the client first name, pass through without being written and
                        // without an error.
                        if (scaData.paramIndex == clientNameIdx) {
                            // Client Name :
                            ConfigItem cfgItem = ConfigItems.GetItem(deviceToWrite.Type, 0, 1, scaData.paramIndex);
                            // After the version check, which works as in the wired write, the
                            // value is sent as text through WriteNamesToDMDevice. A false result
                            // throws PARAMETERSWRITIINGFAILED and stops the loop.
                            if (scaData.paramVersion == Convert.ToUInt32(cfgItem.SCA_version)) {
                                // update item with the wanted value
                                cfgItem.Value = scaData.paramValue;

                                // Write description on device
                                if ((deviceAccessorService.WriteNamesToDMDevice(deviceToWrite, cfgItem.Value.ToString())) == false) {
                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendFormat(" The parameter 'scaData' with idx={0} name='{1}' couldn't be written.", scaData.paramIndex, scaData.paramName);
                                    throw new SCAException(SCAException.Failure.PARAMETERSWRITIINGFAILED, sb.ToString());
                                }
                            }
                            else {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(" The parameter 'scaData' with idx={0} name='{1}' has a version='{2}' which doesn't match with the DB description version='{3}' (SCA needs to be updated !).", scaData.paramIndex, scaData.paramName, scaData.paramVersion, cfgItem.SCA_version);
                                throw new SCAException(SCAException.Failure.PARAMETERVERSIONDIFFER, sb.ToString());
                            }
                        }
                    }
                }


            }
            else {
                // Each failing condition adds its own sentence, so an unsupported device with an
                // unsupported relay reports both.
                StringBuilder sb = new StringBuilder();
                if (!(wirelessDeviceTypes.Contains(deviceToWrite.Type) == true)) {
                    sb.AppendFormat(" The targeted device type='{0}' is not supported.", deviceToWrite.Type);
                }
                if (!(usbDeviceTypes.Contains(deviceToWrite.RelayDM.Type) == true)) {
                    sb.AppendFormat(" The relay device type='{0}' is not supported.", deviceToWrite.RelayDM.Type);
                }
                throw new SCAException(SCAException.Failure.WRONGDEVICETYPE, sb.ToString());
            }
        }

        /// <summary>
        /// This function reads the wired selected device parameters : to be removed when send/receive parameters will be ok.
        /// </summary>
        public IList<ISCADevData> SCA_ReadParametersFromUSBDevice(IDevice device) {
            // Records are collected as SCADevData and converted to the interface list only on
            // return.
            List<SCADevData> data = new List<SCADevData>();

            if (device == null) {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" The parameter 'device' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            // Takes one of two paths. With a connection object, values are read live from the
            // device. Without one, values come from the stored description's defaults.
            if (device.device != null) {

                // Read extra parameters FROM device:
                // provide it as explicite items to DB !
                if (usbDeviceTypes.Contains(device.Type) == true) {
                    // The connection object is used as the configuration class for both the index
                    // query and the read.
                    IConfigurationClass configItemClass = (device.device as IConfigurationClass);

                    ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(configItemClass, "", true);
                    if (collection == null) {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", device.Type, device.Id);
                        throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                    }

                    List<UInt16> idxList = new List<UInt16>();
                    idxList.AddRange(collection);
                    idxList.Sort();
                    // Reads all known indexes in one call. A null result leaves the returned list
                    // empty without raising an error.
                    IList<ConfigItem> listOfItem = configItemClass.ReadData(idxList);
                    if (listOfItem != null) {
                        foreach (ConfigItem item in listOfItem) {
                            // Items missing any required SCA tag are dropped silently rather than
                            // reported.
                            if (CheckMinimalRequirementsForSCAXMLTags(item) == true) {
                                SCADevData scaData = new SCADevData();
                                // Passing true makes paramValue come from item.Value, which is the
                                // value just read from the device.
                                CopySCAParameters(ref scaData, item, true, "");
                                data.Add(scaData);
                            }
                        }
                    }
                }
                else {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" targeted device with type={0} is not supported.", device.Type);
                    throw new SCAException(SCAException.Failure.WRONGDEVICETYPE, sb.ToString());
                }
            }
            else {
                // Provide external items !

                if (usbDeviceTypes.Contains(device.Type) == true) {

                    // Without a connection, the indexes are taken from the device type's
                    // description.
                    ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(device.Type, 0, 1, "", true);
                    if (collection == null) {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", device.Type, device.Id);
                        throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                    }

                    List<UInt16> idxList = new List<UInt16>();
                    idxList.AddRange(collection);
                    idxList.Sort();
                    // The device object itself is cast to IConfigurationInspectionClass, so any
                    // device reaching this branch must implement that interface.
                    IList<ConfigItem> listOfItem = ((IConfigurationInspectionClass)device).ReadDataFromInternalDescription(idxList, 0, 1);
                    if (listOfItem != null) {
                        foreach (ConfigItem item in listOfItem) {
                            if (CheckMinimalRequirementsForSCAXMLTags(item) == true) {
                                SCADevData scaData = new SCADevData();
                                // Passing false with the device's ProductName gives each record
                                // its default value, except that the product name index receives
                                // the device's name and index 0x08C4 gets special handling.
                                CopySCAParameters(ref scaData, item, false, device.ProductName);
                                data.Add(scaData);
                            }
                        }
                    }

                }
                else {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" Targeted debice type '{0}' is not supported !.", device.Type);
                    throw new SCAException(SCAException.Failure.WRONGDEVICETYPE, sb.ToString());
                }
            }

            // Returns a new list typed as ISCADevData. It is empty when no item met the
            // requirements.
            return data.ToList<ISCADevData>();
        }

        /// <summary>
        /// This functions allows to read parameters from wireless device.
        /// </summary>
        public IList<ISCADevData> SCA_ReadParametersFromWirelessDevice(IDevice deviceToRead, IDeviceAccessorService deviceAccessorService) {
            // Records are collected as SCADevData and converted to the interface list only on
            // return.
            List<SCADevData> data = new List<SCADevData>();

            if (deviceToRead == null) {
                StringBuilder sb = new StringBuilder();
                if (deviceToRead == null)
                    sb.AppendFormat(" The parameter 'deviceToRead' is not allocated.");
                throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
            }

            // Device opened
            if (deviceToRead.RelayDM != null) {

                // All three conditions are tested together. When any fails, the else branch builds
                // a message naming each failing condition.
                if ((deviceAccessorService != null) && 
                   (wirelessDeviceTypes.Contains(deviceToRead.Type) == true) && 
                   (usbDeviceTypes.Contains(deviceToRead.RelayDM.Type) == true)) {

                    ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(deviceToRead.Type, 0, 1, "", true);
                    if (collection == null) {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                        throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                    }

                    List<UInt16> idxList = new List<UInt16>();
                    idxList.AddRange(collection);
                    idxList.Sort();

                    // Only the layout comes from the stored description. The values shown to the
                    // caller are taken from the relay read below.
                    IList<ConfigItem> listOfItem = ((IConfigurationInspectionClass)deviceToRead).ReadDataFromInternalDescription(idxList, 0, 1);
                    if (listOfItem != null) {

                        // This placeholder is replaced when the relay read succeeds. When the read
                        // fails, bReadExtra is set to false, which keeps the placeholder from
                        // being used.
                        DeviceExtraData extraData = new DeviceExtraData("", new FirmwareVersion(""), new HardwareVersion(""), "", "", "", false, false, false);
                        bool bReadExtra = true;

                        // read extra
                        try {
                            // A ReadDataException is mapped by its Reason to an SCAException.
                            // Exceptions of any other type pass through unchanged.
                            extraData = deviceAccessorService.ReadExtraDataFromDmDevice(deviceToRead);
                        }
                        catch (Platform.Tasks.Device.ReadDataException excp) {
                            bReadExtra = false;
                            if (excp.Reason == ReadDataException.Failure.RELAYMISSING) {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(" Missing relay device to read product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                                // A missing relay is raised as an exception, but its Failure code
                                // is OK. The relay-issue case below is handled the same way.
                                throw new SCAException(SCAException.Failure.OK, sb.ToString());

                            }
                            else if (excp.Reason == ReadDataException.Failure.RELAYISSUE) {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(" There was an issue with relay device to read product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                                throw new SCAException(SCAException.Failure.OK, sb.ToString());
                            }
                            else if (excp.Reason == ReadDataException.Failure.DEVICEISSUE) {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(" Monitoring failed to read product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                                // A device-side failure is reported as CANNOTVALIDATECONSISTENCY.
                                throw new SCAException(SCAException.Failure.CANNOTVALIDATECONSISTENCY, sb.ToString());


                            }
                        }
                        // Any other failure reason leaves bReadExtra false and reaches the else
                        // branch, which throws CANNOTVALIDATECONSISTENCY with the same message as
                        // DEVICEISSUE.
                        if (bReadExtra == true) {
                            foreach (ConfigItem item in listOfItem) {
                                // Only a non-empty UI name is required here, unlike the full tag
                                // check used by the USB read. CopySCAParameters still converts
                                // SCA_version and SCA_ui_order to numbers.
                                if ((item.SCA_ui_name != null) && (item.SCA_ui_name.Length > 0)) {
                                    // Each of the six known indexes is paired with one field of
                                    // the relay data. For example, an item at index 0x0804 takes
                                    // extraData.FirmwareVersion.
                                    switch (item.Index) {
                                        case productNameIdx:
                                            SCADevData scaData1 = new SCADevData();
                                            CopySCAParameters(ref scaData1, item, true, "");
                                            // CopySCAParameters fills in the metadata and sets
                                            // item.Value first, including any version
                                            // reformatting. That value is then replaced by the
                                            // live relay value, which is not reformatted.
                                            scaData1.paramValue = extraData.ProductName;
                                            data.Add(scaData1);
                                            break;

                                        case displayedSNIdx:
                                            SCADevData scaData2 = new SCADevData();
                                            CopySCAParameters(ref scaData2, item, true, "");
                                            scaData2.paramValue = extraData.SerialNumber;
                                            data.Add(scaData2);
                                            break;

                                        case firmwareVersionIdx:
                                            SCADevData scaData3 = new SCADevData();
                                            CopySCAParameters(ref scaData3, item, true, "");
                                            scaData3.paramValue = extraData.FirmwareVersion;
                                            data.Add(scaData3);
                                            break;

                                        case hardwareVersionIdx:
                                            SCADevData scaData4 = new SCADevData();
                                            CopySCAParameters(ref scaData4, item, true, "");
                                            scaData4.paramValue = extraData.HardwareVersion;
                                            data.Add(scaData4);
                                            break;

                                        case clientNameIdx:
                                            SCADevData scaData5 = new SCADevData();
                                            CopySCAParameters(ref scaData5, item, true, "");
                                            scaData5.paramValue = extraData.ClientName;
                                            data.Add(scaData5);
                                            break;

                                        case clientFirstNameIdx:
                                            SCADevData scaData6 = new SCADevData();
                                            CopySCAParameters(ref scaData6, item, true, "");
                                            scaData6.paramValue = extraData.ClientFirstname;
                                            data.Add(scaData6);
                                            break;

                                        default:
                                            // Any other index that carries a UI name aborts the
                                            // whole read. The description for a wireless type must
                                            // therefore give UI names only to these six indexes.
                                            StringBuilder sb = new StringBuilder();
                                            sb.AppendFormat(" Internal Error. DB item idx={0} has SCA details (sca_ui_name='{1}'), but SW doesn't treat them for product type={2} with ID:'{3}'", item.Index, item.SCA_ui_name, deviceToRead.Type, deviceToRead.Id);
                                            throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                                    }
                                }
                            }
                        }
                        else {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(" Monitoring failed to read product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                            throw new SCAException(SCAException.Failure.CANNOTVALIDATECONSISTENCY, sb.ToString());
                        }
                    }
                    else {
                        // Unlike the USB read, a missing description is an error here rather than
                        // an empty result.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" Unable to find DB layout data for device type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                        throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                    }
                }
                else {

                    // Reports each unmet condition, but every message is raised under GENERAL
                    // rather than WRONGDEVICETYPE.
                    StringBuilder sb = new StringBuilder();
                    if (deviceAccessorService == null) {
                        sb.AppendFormat(" A parameter for product type={0} is not alloacted (here deviceAccessorService).", deviceToRead.Type);
                    }
                    if (deviceToRead.RelayDM == null) {
                        sb.AppendFormat(" A parameter for product type={0} is not alloacted (here relayDevice).", deviceToRead.Type);
                    }
                    if (!(wirelessDeviceTypes.Contains(deviceToRead.Type) == true)) {
                        sb.AppendFormat(" A parameter for product type={0} is wrong (here deviceToRead.Type).", deviceToRead.Type);
                    }
                    if (!(usbDeviceTypes.Contains(deviceToRead.RelayDM.Type) == true)) {
                        sb.AppendFormat(" A parameter for product type={0} is wrong (here relayDevice.Type).", deviceToRead.Type);
                    }
                    throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
                }
            }
            else {
                // Device is not opened !
                if (wirelessDeviceTypes.Contains(deviceToRead.Type) == true) {

                    // When no relay is present, only the device type's stored description is used,
                    // and no device is contacted.
                    ICollection<UInt16> collection = Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItems.GetItemIndexes(deviceToRead.Type, 0, 1, "", true);
                    if (collection == null) {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" Couldn't get indexes for product type={0} with ID:'{1}'", deviceToRead.Type, deviceToRead.Id);
                        throw new SCAException(SCAException.Failure.PARAMETERSINITFAILED, sb.ToString());
                    }

                    List<UInt16> idxList = new List<UInt16>();
                    idxList.AddRange(collection);
                    idxList.Sort();
                    // The device object itself is cast to IConfigurationInspectionClass for the
                    // description read.
                    IList<ConfigItem> listOfItem = ((IConfigurationInspectionClass)deviceToRead).ReadDataFromInternalDescription(idxList, 0, 1);
                    if (listOfItem != null) {
                        foreach (ConfigItem item in listOfItem) {
                            if ((item.SCA_ui_name != null) && (item.SCA_ui_name.Length > 0)) {
                                SCADevData scaData = new SCADevData();
                                // Passing false with an empty productName gives each record its
                                // default value, with no product name substitution.
                                CopySCAParameters(ref scaData, item, false, "");
                                data.Add(scaData);
                            }
                        }
                    }
                    else if (deviceAccessorService == null) {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(" The parameter 'deviceAccessorService' is not allocated.");
                        throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
                    }
                }
                else {
                    // Device type not allowed !
                    StringBuilder sb = new StringBuilder();
                    // An unsupported wireless type is reported under GENERAL.
                    if (!(wirelessDeviceTypes.Contains(deviceToRead.Type) == true)) {
                        sb.AppendFormat(" A parameter for product type={0} is wrong (here deviceToRead.Type).", deviceToRead.Type);
                    }
                    throw new SCAException(SCAException.Failure.GENERAL, sb.ToString());
                }
            }
            // Returns a new list typed as ISCADevData. It is empty when no item carried a UI name.
            return data.ToList<ISCADevData>();
        }
        #endregion

        #region Versionning

        /// <summary>
        /// Derives a parameter version from the version of the running assembly. Type 1072 has its
        /// own three-level mapping, and every other type uses a single mapping that yields 1 or 0.
        /// </summary>
        public byte SCA_GetParamVersionAttachedToThisSCAVersion(SCADeviceTypeEnum deviceType) {

            string SCA_version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            byte Property_Version = 0;

            ushort[] splittedProductVersion;
            try {
                // Each part must parse as a UInt16. Any parse failure makes the method return 0.
                splittedProductVersion = SCA_version.Split('.').Select(x => Convert.ToUInt16(x)).ToArray();
            }
            catch (Exception) {
                return 0;
            }

            // The numeric value of the enum is compared with 1072, so the enum must use the same
            // codes as the device type lists.
            if ((int)deviceType == 1072) {

                Property_Version = GetRogerCovertVersion(splittedProductVersion);
            }
            else {
                Property_Version = GetDeviceVersion(splittedProductVersion);
            }
            return Property_Version;
        }

        /// <summary>
        /// Example: [1,x,...] gives 1, [2,0,...] gives 2, and [3,0,...] gives 3. Other combinations
        /// such as [2,1,...] or [4,0,...] give 0.
        /// </summary>
        private static byte GetRogerCovertVersion(ushort[] appVersionFields) {
            byte Property_Version = 0;
            if (appVersionFields[0].Equals((ushort)1)) {
                Property_Version = 1;
            }
            else if (appVersionFields[0].Equals((ushort)2) && appVersionFields[1].Equals((ushort)0)) {
                Property_Version = 2;
            }
            else if (appVersionFields[0].Equals((ushort)3) && appVersionFields[1].Equals((ushort)0)) {
                Property_Version = 3;
            }
            return Property_Version;
        }

        /// <summary>
        /// Example: [1,x,...], [2,0,...] and [3,0,...] all give 1, while [3,1,...] gives 0.
        /// </summary>
        private static byte GetDeviceVersion(ushort[] appVersionFields) {
            byte Property_Version = 0;
            if (appVersionFields[0].Equals((ushort)1) || (appVersionFields[0].Equals((ushort)2) && appVersionFields[1].Equals((ushort)0) || (appVersionFields[0].Equals((ushort)3) && appVersionFields[1].Equals((ushort)0)))) {
                Property_Version = 1;
            }
            return Property_Version;
        }

        /// <summary>
        /// A null firmware version or a type not listed in the switch yields 0.
        /// </summary>
        public byte SCA_GetParamVersionAttachedToFWVersion(SCADeviceTypeEnum deviceType, FirmwareVersion FWVersion = null) {
            byte Property_Version = 0;
            if (FWVersion != null) {
                // Types 1070 and 1085 share the receiver mapping, and types 1074 and 1075 share
                // the remote mapping.
                switch ((int)deviceType) {
                    //COVERT DEVICE
                    case 1072:
                        Property_Version = GetRogerCovertVersion(FWVersion);
                        break;

                    //ROGER CLIP DEVICE
                    case 1070:
                    //RECEIVER DEVICE
                    case 1085:
                        Property_Version = GetReceiverVersion(FWVersion);
                        break;

                    //ROGER MIC DEVICE
                    case 1074:
                    case 1075:
                        Property_Version = GetRemoteVersion(FWVersion);
                        break;
                }
            }

            return Property_Version;
        }

        /// <summary>
        /// Example: firmware 1.2 gives 1, while 1.3 or 2.0 give 0.
        /// </summary>
        private byte GetRemoteVersion(FirmwareVersion FWVersion) {
            if (FWVersion.Major.Equals((uint)1) && FWVersion.Intermediate <= 2) {
                return 1;
            }
            else {
                return 0;
            }
        }

        private byte GetReceiverVersion(FirmwareVersion FWVersion) {
            // Example: firmware 2.3 gives 1, while 2.2 or 3.1 give 0.
            if (FWVersion.Major.Equals((uint)2) && new uint[] { 1, 3, 5 }.Contains(FWVersion.Intermediate)) {
                return 1;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Example: firmware 1.0 or 1.1 gives 1, 1.2 gives 2, 1.3 gives 3, and 1.4 or 2.0 give 0.
        /// </summary>
        private byte GetRogerCovertVersion(FirmwareVersion FWVersion) {
            if (FWVersion.Major.Equals((uint)1)) {
                if (FWVersion.Intermediate <= 1)
                    return 1;

                if (FWVersion.Intermediate.Equals((uint)2))
                    return 2;

                if (FWVersion.Intermediate.Equals((uint)3))
                    return 3;
            }
            return 0;
        }

        #endregion

        #region Utility function(s) (private)

        /// <summary>
        /// This function allows to move a string 'X; Y ; Z; ...' into a string array
        /// </summary>
        private string[] ExtractStringValues(string setOfValues) {
            // Null or empty input yields an empty array rather than null.
            if ((setOfValues != null) && (setOfValues.Length > 0)) {
                // Parts are not trimmed, so "X; Y" yields "X" and " Y", and a trailing ';' adds an
                // empty last part.
                return setOfValues.Split(';').ToArray();
            }
            return new string[0];
        }

        /// <summary>
        /// Requires all eight SCA tag strings to be non-empty and the index to be positive. If any
        /// one is missing, the item is excluded from the USB read.
        /// </summary>
        private bool CheckMinimalRequirementsForSCAXMLTags(ConfigItem item) {
            if ((item.SCA_ui_name != null) && (item.SCA_ui_name.Length > 0) &&
                (item.SCA_version != null) && (item.SCA_version.Length > 0) &&
                (item.SCA_access != null) && (item.SCA_access.Length > 0) &&
                (item.SCA_dta_info != null) && (item.SCA_dta_info.Length > 0) &&
                (item.SCA_dta_typ != null) && (item.SCA_dta_typ.Length > 0) &&
                (item.SCA_model != null) && (item.SCA_model.Length > 0) &&
                (item.SCA_ui_order != null) && (item.SCA_ui_order.Length > 0) &&
                (item.SCA_ui_pres != null) && (item.SCA_ui_pres.Length > 0) &&
                (item.Index > 0)) {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Turns a bracketed decimal list into hexadecimal text. For example, "[10,255]" splits
        /// into "[10" and "255]", the brackets are stripped to give 10 and 255, and the result is
        /// "0xA,0xFF". An empty string returns string.Empty.
        /// </summary>
        private string ConvertArrayOfIntIntoHexa(string arrayOfInts) {
            if (arrayOfInts.Length > 0) {
                string[] ints = new string[0];
                ints = arrayOfInts.Split(',');

                if (ints.Length.Equals(0) == false) {
                    for (int i = 0; i < ints.Length; i++) {
                        ints[i] = ints[i].Replace("[", "");
                        ints[i] = ints[i].Replace("]", "");
                        // Convert.ToInt16 accepts surrounding spaces but throws for values outside
                        // −32768..32767 or for non-numeric text.
                        ints[i] = Convert.ToInt16(ints[i]).ToString("X");
                        ints[i] = ints[i].Insert(0, "0x");// insert 0x at the beginning
                    }
                    return String.Join(",", ints);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies one description item into scaData. bConnectedToDevice chooses whether paramValue
        /// comes from the item's read value or from defaults, and productName drives the two
        /// name-based defaults.
        /// </summary>
        private void CopySCAParameters(ref SCADevData scaData, ConfigItem item, bool bConnectedToDevice, string productName) {
            #region Generic Tag
            scaData.paramName = item.SCA_ui_name;
            // SCA_version and SCA_ui_order must be numeric strings. A non-numeric string throws
            // FormatException, which passes up to the public caller.
            scaData.paramVersion = Convert.ToUInt32(item.SCA_version);
            scaData.paramType = scaData.parseDataType(item.SCA_dta_typ);
            scaData.paramOrder = Convert.ToUInt32(item.SCA_ui_order);
            // Any access string that parseAccessType does not map to READONLY marks the parameter
            // as writable.
            if (scaData.parseAccessType(item.SCA_access) == SCADevDataAccessEnum.READONLY) {
                scaData.paramIsReadOnly = true;
            }
            else {
                scaData.paramIsReadOnly = false;
            }
            scaData.paramDescription = item.SCA_dta_info;
            scaData.ParamModelTypeEnum = scaData.parseModelType(item.SCA_model);

            #endregion

            #region Parameters
            scaData.paramIndex = item.Index;
            scaData.paramValues = ExtractStringValues(item.SCA_values);
            scaData.paramValuesToPresent = ExtractStringValues(item.SCA_ui_pres_values);

            scaData.paramValueLength = item.Length;

            // A missing default becomes an empty string, so the default-value fallback below never
            // yields null.
            if (item.SCA_ui_default_value != null) {
                scaData.defaultParamValue = item.SCA_ui_default_value;
            }
            else {
                scaData.defaultParamValue = string.Empty;
            }

            // When connected, the value read from the device is used unchanged, and only the
            // version reformatting below may alter it.
            if (bConnectedToDevice == true) {
                scaData.paramValue = item.Value;
            }
            else {
                // The product name index takes the supplied name whenever one is given, in place
                // of the stored default.
                if ((scaData.paramIndex == productNameIdx) && (productName != string.Empty)) {
                    scaData.paramValue = productName;
                }
                else if (scaData.paramIndex == 0x08C4 && (productName != string.Empty)) {
                    if (productName == "Roger Covert C") {
                        scaData.paramValue = "Roger Covert C";
                        scaData.defaultParamValue = "Roger Covert C";
                    }
                    if (productName == "Roger Covert 2 C") {
                        scaData.paramValue = "Roger Covert 2 C";
                        scaData.defaultParamValue = "Roger Covert 2 C";
                    }
                }
                else {
                    // Every other index, and the product name index when no name is given, falls
                    // back to the default value.
                    scaData.paramValue = scaData.defaultParamValue;
                }
            }

            scaData.paramPresentation = scaData.parsePresentationType(item.SCA_ui_pres);
            // Runs after the value has been chosen. A purely numeric firmware value is treated as
            // a packed integer and turned into dotted text, while a value that already contains a
            // dot or is empty is left as it is.
            if (scaData.paramName == "Firmware version") {
                if (!scaData.paramValue.ToString().Contains(".") && !(scaData.paramValue.ToString().Equals(""))) {
                    // Example on a little-endian host: 16909060, which is 0x01020304, gives the
                    // bytes [04,03,02,01].
                    byte[] bytes = BitConverter.GetBytes(UInt32.Parse(scaData.paramValue.ToString()));
                    // Continuing the example: byte 3 gives 1, byte 2 gives 2, and bytes 0 and 1
                    // read as a little-endian UInt16 give 0x0304, which is 772. The result is
                    // "1.2.772".
                    scaData.paramValue = BitConverter.ToUInt16(new byte[2] { bytes[3], 0 }, 0) + "." + BitConverter.ToUInt16(new byte[2] { bytes[2], 0 }, 0) + "." + BitConverter.ToUInt16(new byte[2] { bytes[0], bytes[1] }, 0);
                }
            }

            if (scaData.paramName == "Hardware version") {
                if (!scaData.paramValue.ToString().Contains(".") && !(scaData.paramValue.ToString().Equals(""))) {
                    // Example on a little-endian host: 515, which is 0x0203, gives the bytes
                    // [03,02], so the result is "2.3". A value above 65535 makes UInt16.Parse
                    // throw.
                    byte[] bytes = BitConverter.GetBytes(UInt16.Parse(scaData.paramValue.ToString()));
                    scaData.paramValue = BitConverter.ToUInt16(new byte[2] { bytes[1], 0 }, 0) + "." + BitConverter.ToUInt16(new byte[2] { bytes[0], 0 }, 0);
                }
            }

            // Only a parameter with this exact UI name gets the list of Bluetooth device names.
            // For every other parameter the field is set to null.
            if (scaData.paramName == "Bluetooth custom command") {
                scaData.paramBTDeviceName = ExtractStringValues(item.SCA_bt_devicename);
            }
            else {
                scaData.paramBTDeviceName = null;
            }
            #endregion
        }

        #endregion
    }

}
