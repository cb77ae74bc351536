/*
 * Models one HID-attached device type that can also act as a relay. Besides Ping and StopSynchro,
 * which forward to WAPlinkCommandImpl, it exposes a WFURelay and a WACPRelay. Each relay is built
 * around this instance on first access and cached in a private field. RelayID mirrors the
 * inherited Id.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerSFTouchscreenMic : HeliosDevice, IWFUBaseClass, IWACPBaseClass
    {
        internal RogerSFTouchscreenMic(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_SF_TOUCHSCREEN_MIC;

        public override string TypeDescription => "Roger SF Touchscreen Mic";

        public override string ToString()
        {
            // Same text as TypeDescription, followed by the AccessoryInfo serial number.
            return "Roger SF Touchscreen Mic " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Fixed timeout value of 1000 and test byte 0x13 are passed to the overload.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        /// <summary>
        /// Stays null until RelayWFU is first read. The getter then creates the relay around this
        /// device, and later reads return that same object.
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
        /// Cached the same way as the WFU relay: created from this device on first access of
        /// RelayWACP and reused afterwards.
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
        /// Returns the inherited Id unchanged, so the relay identifier always equals the device id.
        /// </summary>
        public uint RelayID
        {
            get
            {
                return Id;
            }
        }
        #endregion
    }
}
