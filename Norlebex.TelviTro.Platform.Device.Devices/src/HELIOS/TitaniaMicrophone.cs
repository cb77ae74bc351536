/*
 * Represents the touchscreen microphone accessory as a Helios device of platform generation 2 that
 * also acts as a relay for the WFU and WACP protocols. Besides the WAPlink stop-synchronization
 * and ping commands, it exposes one WFURelay and one WACPRelay bound to this device. Each relay is
 * built on first access and reused afterwards, and the device reports its own Id as the relay ID.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class TitaniaMicrophone : HeliosDevice, IWFUBaseClass, IWACPBaseClass
    {
        #region private members

        /// <summary>
        /// Null until RelayWFU or RelayWACP is first read; afterwards each holds the single relay
        /// handed out for this device.
        /// </summary>
        WFURelay _relayWFU;
        WACPRelay _relayWACP;

        #endregion

        #region construction

        internal TitaniaMicrophone(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #endregion

        #region public properties

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.TITANIA_MICROPHONE; }
        }

        public override string TypeDescription
        {
            get { return @"Roger Touchscreen Mic"; }
        }

        /// <summary>
        /// Returns string info about current instance. 
        /// </summary>
        /// <returns>Info as string.</returns>
        public override string ToString()
        {
            return "Roger Touchscreen Mic " + AccessoryInfo.DeviceSerialNumber;
        }

        #endregion

        #region public methods

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion

        #region public IWFUBaseClass methods

        public WFURelay RelayWFU
        {
            get
            {
                // Lazy creation: the first read builds the relay around this device, and later
                // reads return the same object, so all callers share one relay per protocol.
                if (_relayWFU == null)
                {
                    _relayWFU = new WFURelay(this);
                }
                return _relayWFU;
            }
        }

        #endregion

        #region public IWACPBaseClass methods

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

        public uint RelayID
        {
            // The relay is identified by the device's own Id.
            get { return this.Id; }
        }
        #endregion
    }
}
