using System;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
    /// <summary>
    /// Plain data holder for monitoring values; DeviceType and InternalID are both derived from
    /// MacAddress rather than stored.
    /// </summary>
    [Serializable]
    public class MonitoringInfos
    {
        /// <summary>
        /// Status of the device
        /// </summary>
        /// <value>The status.</value>
        public byte Status { get; set; }
        /// <summary>
        /// Display serial number
        /// </summary>
        /// <value>The device serial number.</value>
        public string DisplaySerialNumber { get; set; }
        /// <summary>
        /// The unique ID of the device.
        /// </summary>
        /// <value>The factory serial number.</value>
        public string FactorySerialNumber { get; set; }
        /// <summary>
        /// The network identifier
        /// </summary>
        /// <value>The network identifier.</value>
        public uint NetworkId { get; set; }
        /// <summary>
        /// The current firmware version of the device
        /// </summary>
        /// <value>The firmware version.</value>
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// The overall quality of the link between device and partner
        /// </summary>
        /// <value>The average link quality.</value>
        public byte AverageLinkQuality { get; set; }
        /// <summary>
		/// Gets or sets the mac address.
		/// </summary>
		/// <value>The mac address.</value>
		public byte[] MacAddress { get; set; }
        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public ushort DeviceType
        {
            get
            {
                // Two bytes are needed, so a null or too short address yields 0 instead of
                // throwing.
                if (MacAddress == null || MacAddress.Length <= 1)
                {
                    return 0;
                }

                // The first byte is the high byte: bytes 0x12, 0x34 give 0x1234.
                return (ushort)(MacAddress[1] | (MacAddress[0] << 8));
            }
        }
        /// <summary>
        /// Gets the internal identifier.
        /// </summary>
        /// <value>The internal identifier.</value>
        public uint InternalID
        {
            get
            {
                // Bytes 2 to 5 are read, so at least six bytes are required; anything shorter
                // yields 0.
                if (MacAddress == null || MacAddress.Length <= 5)
                {
                    return 0;
                }

                // Bytes 2 to 5 are read big-endian: 0x01, 0x02, 0x03, 0x04 give 0x01020304.
                return (uint) MacAddress[5] | ((uint) MacAddress[4] << 8) | ((uint) MacAddress[3] << 16) | ((uint) MacAddress[2] << 24);
            }
        }
    }
}
