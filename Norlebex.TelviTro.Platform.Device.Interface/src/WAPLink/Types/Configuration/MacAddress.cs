using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// MAC address as used in DSM protocol
    /// </summary>
    public class MacAddress
    {
        /// <summary>
        /// Device type and unique ID together make up the address; both take part in equality.
        /// </summary>
        private byte deviceType;
        private uint uniqueId;

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public byte DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// Gets or sets the unique ID.
        /// </summary>
        public uint UniqueId
        {
            set { uniqueId = value; }
            get { return uniqueId; }
        }

        /// <summary>
        /// Gets this MAC address as a string.
        /// </summary>
        public string MacAddressString
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Checks if two addresses are the same.
        /// </summary>
        /// <param name="addr">The address to compare this address with.</param>
        /// <returns>True if addresses are equal.</returns>
        public bool Equals(MacAddress addr)
        {
            // A null argument gives false. Only this overload is defined, so object.Equals and
            // GetHashCode stay reference-based.
            return (addr != null) &&
                (addr.deviceType == deviceType) &&
                (addr.uniqueId == uniqueId);
        }

        /// <summary>
        /// Returns a string representation of a MAC address.
        /// </summary>
        /// <returns>String representation of a MAC address.</returns>
        public override string ToString()
        {
            // Invariant culture keeps the text the same on every locale; unique ID comes first,
            // e.g. "12345:7".
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}:{1}", UniqueId, DeviceType);
        }
    }
}
