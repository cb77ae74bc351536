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
    public class RogerTableMic2 : HeliosDevice
    {
        internal RogerTableMic2(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Sets platformGen to 2, whereas RogerTableMic sets 1.
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_MIC_CONNECT_2;

        public override string TypeDescription => "Roger Table Mic2";

        public override string ToString()
        {
            // Returns the TypeDescription text and the AccessoryInfo serial number.
            return "Roger Table Mic2 " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Passes a timeout value of 1000 and test byte 0x13 to the overload.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
