using System;

using Norlebex.TelviTro.Platform.Device.Devices.Common;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;


namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Helios TV connector Dolby device
    /// </summary>
    public class CalaisMediaStreamerDolby : HeliosDevice
    {
        #region internal
        internal CalaisMediaStreamerDolby(HidDevice hidDevice) : base(hidDevice)
        {
            // Marks this streamer as platform generation 3, the same as the plain TV Connector and
            // the Covert. Code that branches on platformGen reads this field.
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
                // Separate type value from CALAIS_MEDIA_STREAMER, so callers can tell the Dolby
                // variant apart even though the commands are identical.
                return ElrotoDeviceType.CALAIS_MEDIA_STREAMER_DOLBY;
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
                return "TV Connector Dolby";
            }
        }

        /// <summary>
        /// Converts the TV Connector Dolby to string
        /// </summary>
        /// <returns>The string equivalent of  TV Connector Dolby</returns>
        public override string ToString()
        {
            // AccessoryInfo must already be populated here, or this call throws instead of giving
            // a name.
            return "TV Connector Dolby " + this.AccessoryInfo.DeviceSerialNumber;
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
            // Defaults are a 1000 timeout and test byte 0x13. They are the same in every device
            // class here, so change them together.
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
            // The timeout is a ushort, so the largest value that can be passed is 65535.
            return Common.WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
