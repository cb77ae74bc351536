/*
 * Models one HID-attached device type on the HeliosDevice base. StopSynchro and Ping send this
 * instance through static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerSelect : HeliosDevice
    {
        internal RogerSelect(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_SELECT;

        public override string TypeDescription => "Roger Select";

        public override string ToString()
        {
            // TypeDescription text plus the serial number from AccessoryInfo.
            return "Roger Select " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Delegates with a timeout value of 1000 and test byte 0x13.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
