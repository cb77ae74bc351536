/*
 * Holds a fixed snapshot of one device's identity, firmware, battery, connection and bootloader
 * state, plus a linked device and a status record, all set once through the constructor and
 * exposed through read-only properties. Its only behaviour is ReadDataFromInternalDescription,
 * which combines the stored Type with caller-supplied layout versions to look up configuration
 * items for a set of parameter indices.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// No setters exist, so an instance never changes after construction, and new device state
    /// requires building a new instance.
    /// </summary>
    public class Device : IDevice,
                          Norlebex.TelviTro.Platform.Device.Interface.Classes.IConfigurationInspectionClass
    {
        #region members

	    private ushort _type;
	    private string _displayedSerialNumber;
        private uint _id;
	    private string _productName;
	    private FirmwareVersion _firmwareVersion;
	    private byte _batteryStatus;
	    private bool _isWireless;
	    /// <summary>
	    /// Another device reference passed in by the creator; the constructor stores it without a
	    /// null check, so RelayDM can return null.
	    /// </summary>
	    private IDevice _relayDM;
	    private bool _isInBootloaderMode;
	    private Norlebex.TelviTro.Platform.Device.Interface.Classes.IElrotoDevice _device;
	    private Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types.StatusInfo _recvInfo;

	    #endregion

        #region constructor

        /// <summary>
        /// Each argument goes straight into its field with no validation, so null strings, a null
        /// relay, a null device or null status info are kept as given and only surface later
        /// through the properties.
        /// </summary>
        public Device(ushort type, uint id, string productName, string displayedSerialNumber, FirmwareVersion firmwareVersion, byte batteryStatus, bool wireless, IDevice relayDM, bool isDeviceInBootloaderMode,
                        Norlebex.TelviTro.Platform.Device.Interface.Classes.IElrotoDevice device,
                        Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types.StatusInfo recvInfo)
        {
            this._type = type;
            this._id = id;
            this._productName = productName;
            this._displayedSerialNumber = displayedSerialNumber;
            this._firmwareVersion = firmwareVersion;
            this._batteryStatus = batteryStatus;
            this._isWireless = wireless;
            this._relayDM = relayDM;
            this._isInBootloaderMode = isDeviceInBootloaderMode;

            this._device = device;
            this._recvInfo = recvInfo;
        }



        #endregion

        #region properties

        public ushort Type
        {
            get
            {
                return _type;
            }
        }

        public uint Id
        {
            get
            {
                return this._id;
            }
        }

        public string ProductName
        {
            get
            {
                return _productName;
            }
        }

        public string DisplayedSerialNumber
        {
            get
            {
                return _displayedSerialNumber;
            }
        }

        public FirmwareVersion FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
        }

        public byte BatteryStatus
        {
            get
            {
                return _batteryStatus;
            }
        }

        public bool isWireless
        {
            get
            {
                return _isWireless;
            }
        }

        public IDevice RelayDM
        {
            get
            {
                return _relayDM;
            }
        }

        public bool isDeviceInBootloaderMode
        {
            get
            {
                return _isInBootloaderMode;
            }
        }

        public Norlebex.TelviTro.Platform.Device.Interface.Classes.IElrotoDevice device
        {
            get
            {
                return _device;
            }
        }

        public Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types.StatusInfo recvInfo
        {
            get
            {
                return _recvInfo;
            }
        }

        #endregion

        #region internal methods
            
        /// <summary>
        /// Builds the list in the iteration order of types: each index is looked up with this
        /// device's Type and the two layout versions, and indices with no matching item are
        /// skipped. Duplicate indices are not filtered, so they yield repeated entries whenever the
        /// lookup finds an item. Example: for types {3, 7, 9} where only 7 has no item, the result
        /// holds two items, for 3 and 9.
        /// </summary>
        public IList<Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration.ConfigItem> ReadDataFromInternalDescription(ICollection<ushort> types, int layoutVersion, int commonLayoutVersion)
        {
            List<ConfigItem> hearingAidDataList = new List<ConfigItem>();
            //iterate over parameter indices
            if (types != null && types.Count > 0)
            {
                foreach (var ndx in types)
                {
                    ConfigItem configItem = ConfigItems.GetItem(Type, layoutVersion, commonLayoutVersion, ndx);
                    if (configItem != null)
                    {
                        hearingAidDataList.Add(configItem);
                    }
                }

                // This can be an empty list when no index matched, which callers must tell apart
                // from the null result below.
                return hearingAidDataList;
            }
            // Null or empty types gives null rather than an empty list.
            return null;
        }

        #endregion
    }
}
