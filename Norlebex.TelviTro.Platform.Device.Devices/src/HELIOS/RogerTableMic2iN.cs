/*
 * Models one HID-attached device type on the HeliosWimbledonDevice base. StopSynchro and Ping hand
 * this instance to static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerTableMic2iN : HeliosWimbledonDevice
    {
        internal RogerTableMic2iN(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_MIC_CONNECT_2_WIMBLEDON;

        public override string TypeDescription => "Roger Table Mic2 iN";

        public override string ToString()
        {
            // Joins the TypeDescription text with the AccessoryInfo serial number.
            return "Roger Table Mic2 iN " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Fixed timeout value of 1000 and test byte 0x13 for the default probe.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
