namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Configuration item of type MacAddressV2.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemMacAddressV2 : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private MacAddressV2 configValue = new MacAddressV2();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemMacAddressV2" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemMacAddressV2(ConfigItemDesc desc)
            : base(desc)
        {
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <value>
        /// The string value.
        /// </value>
        public override string StringValue
        {
            get
            {
                return this.configValue.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public override object Value
        {
            get
            {
                return this.configValue;
            }

            set
            {
                // The reference is stored as passed; in-place setters below change the caller's
                // object.
                this.configValue = (MacAddressV2)value;
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override byte[] Data
        {
            get
            {
                // The layout is 8 bytes: the device type (2 bytes), the unique id (4) and the
                // feature set id (2), each least significant byte first. For example, type 0x0102
                // gives 02 01.
                return new[]
                               {
                                   (byte)this.configValue.DeviceType,
                                   (byte)(this.configValue.DeviceType >> 8),
                                   (byte)this.configValue.UniqueId,
                                   (byte)(this.configValue.UniqueId >> 8),
                                   (byte)(this.configValue.UniqueId >> 16),
                                   (byte)(this.configValue.UniqueId >> 24),
                                   (byte)this.configValue.FeatureSetId,
                                   (byte)(this.configValue.FeatureSetId >> 8)
                               };
            }

            set
            {
                // This needs at least 8 bytes; a short array throws after the earlier fields are
                // already set.
                this.configValue.DeviceType = (ushort)(value[0] | (value[1] << 8));
                this.configValue.UniqueId = value[2] | ((uint)value[3] << 8) | ((uint)value[4] << 16) | ((uint)value[5] << 24);
                this.configValue.FeatureSetId = (ushort)(value[6] | (value[7] << 8));
            }
        }

        /// <summary>
        /// Gets or sets the XML string.
        /// </summary>
        /// <value>
        /// The XML string.
        /// </value>
        /// <exception cref="System.InvalidCastException">if the number of values in the xml string does not match the length of the array</exception>
        public override string XmlString
        {
            get
            {
                // The saved form depends on MacAddressV2.ToString giving "type:id:feature" for the
                // setter to parse back.
                return this.configValue.ToString();
            }

            set
            {
                var valArray = value.Split(new[] { ':' });
                // Exactly three colon-separated parts are required; fields are then parsed in
                // order, with no rollback on failure.
                if (valArray.Length != 3)
                {
                    throw new InvalidCastException("mac address format mismatch");
                }

                this.configValue.DeviceType = Convert.ToUInt16(valArray[0].Trim());
                this.configValue.UniqueId = Convert.ToUInt32(valArray[1].Trim());
                this.configValue.FeatureSetId = Convert.ToUInt16(valArray[2].Trim());
            }
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "value has to be type \"object\"")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "value has to be type \"object\"")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4", Justification = "value has to be type \"object\"")]
        public override string ToString()
        {
            // {0} is the name here, unlike the V1 format, where the name is last.
            return string.Format(CultureInfo.InvariantCulture, "{0} = MacAddress {1} (deviceType={2}, uniqueId={3}, featureSetId={4})", this.Name, this.configValue, this.configValue.DeviceType, this.configValue.UniqueId, this.configValue.FeatureSetId);
        }
    }
}
