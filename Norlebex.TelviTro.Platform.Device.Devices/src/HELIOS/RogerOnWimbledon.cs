/*
 * Models one HID-attached device type with ship-mode support. It is built on HeliosWimbledonDevice
 * rather than HeliosDevice, and its StopSynchro, Ping and ship-mode calls forward this instance to
 * static WAPlinkCommandImpl helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Its base is HeliosWimbledonDevice, unlike the HeliosDevice-based ship-mode types in these
    /// files.
    /// </summary>
    public class RogerOnWimbledon : HeliosWimbledonDevice, ISetShipModeClass
    {
        internal RogerOnWimbledon(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_ON_WIMBLEDON;

        public override string TypeDescription => "Roger On iN";

        public override string ToString()
        {
            // The same text as TypeDescription, plus the serial number from AccessoryInfo.
            return "Roger On iN " + AccessoryInfo.DeviceSerialNumber;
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

        public bool EnterShipMode()
        {
            // Status and failure are initialised to zero and discarded afterwards, so callers
            // learn only success or failure.
            byte status = 0;
            SetShipModedFailure failure = (SetShipModedFailure)0;

            bool result = SetDeviceInShipMode(ref status, ref failure);

            return result;
        }
        public bool SetDeviceInShipMode(ref byte status, ref SetShipModedFailure failure)
        {
            return WAPlinkCommandImpl.SetDeviceInShipMode(this, ref status, ref failure);
        }
        #endregion
    }
}
