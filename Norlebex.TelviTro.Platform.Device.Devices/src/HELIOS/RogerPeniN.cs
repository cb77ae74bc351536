/*
 * Models one HID-attached device type on the HeliosWimbledonDevice base. StopSynchro and Ping
 * forward this instance to static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerPeniN : HeliosWimbledonDevice
    {
        internal RogerPeniN(HidDevice hidDevice)
            : base(hidDevice)
        {
            // One of the few types here that sets platformGen to 1 rather than 2.
            platformGen = 1;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_PEN_WIMBLEDON;

        public override string TypeDescription => "Roger Pen iN";

        public override string ToString()
        {
            // Label is the TypeDescription text plus the AccessoryInfo serial number.
            return "Roger Pen iN " + AccessoryInfo.DeviceSerialNumber;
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
