/*
 * Models one HID-attached device type that acts as a relay and also creates networks. Ping,
 * StopSynchro and NewNet forward this instance to WAPlinkCommandImpl. WFURelay and WACPRelay are
 * created lazily around this device and cached. IsISRU is overridden to report true.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerTouchscreenMicS : HeliosDevice, IWFUBaseClass, IWACPBaseClass
    {
        internal RogerTouchscreenMicS(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_TOUCHSCREEN_MIC_S;

        public override string TypeDescription => "Roger Touchscreen Mic S";

        public override string ToString()
        {
            // TypeDescription text plus the AccessoryInfo serial number.
            return "Roger Touchscreen Mic S " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Default probe with a timeout value of 1000 and test byte 0x13.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        /// <summary>
        /// Null until RelayWFU is first read; after that the one relay built for this device is
        /// returned on each read.
        /// </summary>
        WFURelay _relayWFU = null;
        public WFURelay RelayWFU
        {
            get
            {
                if (_relayWFU == null)
                {
                    _relayWFU = new WFURelay(this);
                }
                return _relayWFU;
            }
        }

        /// <summary>
        /// Created by the first RelayWACP read and reused afterwards, in the same way as the WFU
        /// relay.
        /// </summary>
        WACPRelay _relayWACP = null;
        public WACPRelay RelayWACP
        {
            get
            {
                if (_relayWACP == null)
                {
                    _relayWACP = new WACPRelay(this);
                }
                return _relayWACP;
            }
        }

        /// <summary>
        /// Mirrors the inherited Id unchanged.
        /// </summary>
        public uint RelayID
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// Overrides the base check so this type always answers true.
        /// </summary>
        public override bool IsISRU()
        {
            return true;
        }

        /// <summary>
        /// New Network, creates a new network.
        /// </summary>
        /// <param name="networkId">New network id.</param>
        /// <param name="currentNetworkId">Current network id</param>
        /// <returns>True if the command succeeded, otherwise False.</returns>
        public override bool NewNet(uint networkId, out uint currentNetworkId)
        {
            // Forwards this device and the requested id to the shared helper. The out parameter is
            // whatever that call assigns, and its bool is returned as is.
            return WAPlinkCommandImpl.NewNet(this, networkId, out currentNetworkId);
        }
        #endregion
    }
}
