using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// MAC address as used in DSM protocol, version 2
    /// </summary>
    public class MacAddressV2
    {
        /// <summary>
        /// Version 2 widens the device type to 16 bits and adds a feature set ID.
        /// </summary>
        private ushort deviceType;
        private uint uniqueId;
        private ushort featureSetId;

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public ushort DeviceType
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
        /// Gets or sets the feature set ID.
        /// </summary>
        public ushort FeatureSetId
        {
            set { featureSetId = value; }
            get { return featureSetId; }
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
        public bool Equals(MacAddressV2 addr)
        {
            // All three fields must match; a null argument gives false. Hash-based collections
            // still compare by reference.
            return (addr != null) &&
                (addr.deviceType == deviceType) &&
                (addr.uniqueId == uniqueId) &&
                (addr.featureSetId == featureSetId);
        }

        /// <summary>
        /// Returns a string representation of a MAC address.
        /// </summary>
        /// <returns>String representation of a MAC address.</returns>
        public override string ToString()
        {
            // Format is "uniqueId:deviceType:featureSetId" with invariant digits, e.g.
            // "12345:7:2".
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}:{1}:{2}", UniqueId, DeviceType, FeatureSetId);
        }
    }
}
