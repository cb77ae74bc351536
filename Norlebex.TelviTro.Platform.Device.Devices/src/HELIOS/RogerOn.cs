/*
 * Models one HID-attached device type that supports StopSynchro, Ping and ship mode. Each command
 * sends this instance through a static WAPlinkCommandImpl helper, and EnterShipMode is a reduced
 * form of SetDeviceInShipMode.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class RogerOn : HeliosDevice, ISetShipModeClass
    {
        internal RogerOn(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_ON;
        public override string TypeDescription => "Roger On";

        public override string ToString()
        {
            // Builds the label from the TypeDescription text plus the serial number held in
            // AccessoryInfo.
            return "Roger On " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            // Forwards this device to the shared helper and returns its result unchanged.
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Uses fixed arguments, a timeout value of 1000 and test byte 0x13.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        public bool EnterShipMode()
        {
            // Status and failure start at zero and are not returned, so only the bool result
            // leaves this method.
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
