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
    public class RogerTableMic : HeliosDevice
    {
        internal RogerTableMic(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Sets platformGen to 1, unlike RogerTableMic2, which sets 2.
            platformGen = 1;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_MIC_CONNECT;

        public override string TypeDescription => "Roger Table Mic";

        public override string ToString()
        {
            // Builds the TypeDescription text plus the AccessoryInfo serial number.
            return "Roger Table Mic " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Uses a timeout value of 1000 and test byte 0x13.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
