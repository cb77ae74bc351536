/*
 * Models one HID-attached device type that also acts as a relay. Ping and StopSynchro forward this
 * instance to WAPlinkCommandImpl. WFURelay and WACPRelay objects are each created around this
 * device on first read and then reused from private fields. RelayID exposes the inherited Id.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerTouchscreenMicC : HeliosDevice, IWFUBaseClass, IWACPBaseClass
    {
        internal RogerTouchscreenMicC(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_TOUCHSCREEN_MIC_C;

        public override string TypeDescription => "Roger Touchscreen Mic C";

        public override string ToString()
        {
            // TypeDescription text followed by the serial number from AccessoryInfo.
            return "Roger Touchscreen Mic C " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Fixed timeout value of 1000 and test byte 0x13.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        /// <summary>
        /// Null until the first RelayWFU read. That read builds the relay for this device, and
        /// every later read returns the same instance.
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
        /// Filled lazily by RelayWACP on first access, then returned unchanged on later reads.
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
        /// Reports the inherited Id as the relay identifier, with no conversion.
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
