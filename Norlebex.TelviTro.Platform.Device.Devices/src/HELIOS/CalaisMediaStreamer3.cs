/*
 * Represents the TV Connector accessory as a Helios device of platform generation 2, adding
 * WAPlink commands to stop synchronization and to ping it. The parameterless Ping uses a timeout
 * of 1000 and test value 0x13. Each command passes this instance to WAPlinkCommandImpl and returns
 * its success flag.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    public class CalaisMediaStreamer3 : HeliosDevice
    {
        #region construction

        internal CalaisMediaStreamer3(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Assigned after the base constructor runs, so it replaces any generation the base
            // set.
            platformGen = 2;
        }

        #endregion

        #region public properties

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.CALAIS_STREAMER3; }
        }

        public override string TypeDescription
        {
            get { return @"TV Connector"; }
        }

        /// <summary>
        /// Returns string info about current instance. 
        /// </summary>
        /// <returns>Info as string.</returns>
        public override string ToString()
        {
            return "TV Connector " + AccessoryInfo.DeviceSerialNumber;
        }

        #endregion

        #region public methods

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion
    }
}
