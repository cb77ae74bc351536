/*
 * Models one HID-attached device type without ship mode. The HidDevice goes to the HeliosDevice
 * base, and StopSynchro and Ping pass this instance to static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerOnDocking : HeliosDevice
    {
        internal RogerOnDocking(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_ON_DOCKING;

        public override string TypeDescription => "Roger On Docking";

        public override string ToString()
        {
            // Returns the TypeDescription text followed by the AccessoryInfo serial number.
            return "Roger On Docking " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Fixed timeout value of 1000 and test byte 0x13, forwarded to the two-argument
            // overload.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
