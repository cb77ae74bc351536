using System;

using Norlebex.TelviTro.Platform.Device.Devices.Common;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;


namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Helios WAPlink device
    /// </summary>
    public class CalaisMediaStreamer : HeliosDevice
    {
        #region internal
        internal CalaisMediaStreamer(HidDevice hidDevice) : base(hidDevice)
        {
			// Generation 3, matching the Dolby TV Connector and the Covert. The 7000 V2 uses 2.
			this.platformGen = 3;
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
                return ElrotoDeviceType.CALAIS_MEDIA_STREAMER;
            }
        }

        /// <summary>
        /// Gets the type description.
        /// </summary>
        /// <value>The type description.</value>
        public override string TypeDescription
        {
            get
            {
                return "TV Connector";
            }
        }

        /// <summary>
        /// Converts the TV Connector to string
        /// </summary>
        /// <returns>The string equivalent of  TV Connector</returns>
        public override string ToString()
        {
            // Depends on AccessoryInfo being set when the device was created.
            return "TV Connector " + this.AccessoryInfo.DeviceSerialNumber;
        }
        #endregion
        #region Public Methos
        /// <summary>
        /// Stop devices notification and close handle.
        /// </summary>
        public bool StopSynchro()
        {
            return Common.WAPlinkCommandImpl.StopSynchro(this);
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
            return Common.WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
