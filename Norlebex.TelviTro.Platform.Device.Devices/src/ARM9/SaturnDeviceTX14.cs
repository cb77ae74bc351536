namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    using System;
    using Interface.Classes;
    using Interface.Protocols.HID;
    using Common;
    using Interface.Protocols.WAPLink.Types.Configuration;

    /// <summary>
    ///   Represents an abstraction for physical SaturnTX device
    ///   and provides access to its functionality. Supports
    ///   any version of SaturnTX device software.
    /// </summary>
    public class SaturnDeviceTX14 : SaturnDevice
    {
        /// <summary>
        /// Used both to find the item definition and to verify that the item read back is the same
        /// one.
        /// </summary>
        private const string protectedServiceModeItem = "protectedServiceTxMode";

        /// <summary>
        ///   Internal constructor initializes internal state of the device.
        /// </summary>
        /// <param name="hidDevice">
        ///   This parameter contains an opened handle to physical device.
        /// </param>
        internal SaturnDeviceTX14(HidDevice hidDevice) : base(hidDevice) { }
      
        /// <summary>
        ///   Type of this device.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.SaturnTX14; }
        }

        /// <summary>
        ///   Gets the type description of the device.
        /// </summary>
        public override string TypeDescription
        {
            get { return "Elroto Saturn TX14"; }
        }

        public override string ToString()
        {
            return "Saturn TX14 " + AccessoryInfo.DeviceSerialNumber;
        }

        /// <summary>
        ///   This method read "protectedServiceModeItem" item within the 
        ///   configuration data. The return value stand for the state: ISRU 
        ///   (1) or not (0)
        /// </summary>
        public override bool IsISRU()
        {
            // A device whose configuration lacks this item is reported as not ISRU rather than as
            // an error.
            ConfigItem wcoreLogLevelConfigitem = ConfigItems.GetItem(this, protectedServiceModeItem);
            if (wcoreLogLevelConfigitem == null) return false;

            // Read fresh from the device by index, so the result reflects the device, not the
            // looked-up definition.
            wcoreLogLevelConfigitem = this.ReadData(wcoreLogLevelConfigitem.Index);

            if (wcoreLogLevelConfigitem == null)
            {
                throw new Exception("Unable to read iSRU state. If USB cable wasn't suddenly removed from targeted device, this is a real application issue.");
            }

            // Guards against the index resolving to a different item. That case is treated the
            // same as a failed read.
            if (wcoreLogLevelConfigitem.Name != protectedServiceModeItem)
            {
                throw new Exception("Unable to read iSRU state. If USB cable wasn't suddenly removed from targeted device, this is a real application issue.");
            }

            // Any nonzero byte counts as ISRU, not only 1.
            return ((byte)wcoreLogLevelConfigitem.Value != 0);
        }

        /// <summary>
        ///   This command is send by the mobile app to configure the network ID of a hearing system and it's subsystems. 
        ///   NOTE: Used for SaturnDeviceTX14 for internal purpose only
        /// </summary>
        /// <param name="networkId">
        ///   Specifies the new network ID to be used.
        /// </param>
        /// <param name="currentNetworkId">
        ///   Receives the current network ID of the device.
        /// </param>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///   False, otherwise.
        /// </returns>
        public override bool NewNet(uint networkId, out uint currentNetworkId)
        {
            // Forwards to the command, which sets currentNetworkId.
            return WAPlinkCommandImpl.NewNet(this, networkId, out currentNetworkId);
        }
    }
}
