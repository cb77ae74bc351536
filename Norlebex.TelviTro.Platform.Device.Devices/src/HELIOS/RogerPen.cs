/*
 * Models one HID-attached device type on the HeliosDevice base. StopSynchro and Ping forward this
 * instance to static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerPen : HeliosDevice
    {
        internal RogerPen(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Sets platformGen to 1, whereas most device types in these files set 2.
            platformGen = 1;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_PEN;

        public override string TypeDescription => "Roger Pen";

        public override string ToString()
        {
            // Returns the TypeDescription text followed by the AccessoryInfo serial number.
            return "Roger Pen " + AccessoryInfo.DeviceSerialNumber;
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

        #endregion
    }
}
