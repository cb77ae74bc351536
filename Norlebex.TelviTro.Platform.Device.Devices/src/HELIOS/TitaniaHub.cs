/*
 * Models one HID-attached device type on the HeliosDevice base, reported through the
 * ROGER_MULTIMEDIAhub type value. StopSynchro and Ping hand this instance to static
 * WAPlinkCommandImpl helpers.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class TitaniaHub : HeliosDevice
    {
        internal TitaniaHub(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_MULTIMEDIAhub;

        public override string TypeDescription => "Roger Multimedia Hub";

        public override string ToString()
        {
            // Returns the TypeDescription text with the AccessoryInfo serial number appended.
            return "Roger Multimedia Hub " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Fixed timeout value of 1000 and test byte 0x13 passed to the two-argument overload.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
