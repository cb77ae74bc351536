using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols;
using System;

using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// DigiMaster 2 7000 V2 device
    /// </summary>
    public class Digimaster2_7000 : HeliosDevice
    {
        #region Internal

        internal Digimaster2_7000(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Unlike the generation 3 accessories, this remote control is platform generation 2.
            this.platformGen = 2;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public override ElrotoDeviceType Type
        {
            get
            {
                // Reported as the generic REMOTE_CONTROL type, not as a model-specific value.
                return ElrotoDeviceType.REMOTE_CONTROL;
            }
        }

        /// <summary>
        /// Gets the type description (to be displayed in user interface).
        /// </summary>
        /// <value>The type description.</value>
        public override string TypeDescription
        {
            get
            {
                return "7000 V2";
            }
        }

        /// <summary>
        /// Converts the Control Unit to string
        /// </summary>
        /// <returns>The string equivalent of  Control Unit</returns>
        public override string ToString()
        {
            // Depends on AccessoryInfo being set when the device was created.
            return "7000 V2 " + this.AccessoryInfo.DeviceSerialNumber;
        }
        #endregion
        #region Public Methos
        /// <summary>
        /// Stop devices notification and close handle.
        /// </summary>
        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }
        /// <summary>
        /// Pings the specified timeout.
        /// </summary>
        /// <returns></returns>
        public bool Ping()
        {
            // Same 1000/0x13 defaults as the other Helios accessories.
            return this.Ping(1000, 0x13);
        }
        /// <summary>
        /// Pings the specified timeout.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
