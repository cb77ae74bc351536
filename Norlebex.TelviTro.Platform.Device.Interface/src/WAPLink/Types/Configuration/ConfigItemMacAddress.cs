namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Configuration item of type MacAddress.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemMacAddress : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private MacAddress configValue = new MacAddress();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemMacAddress" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemMacAddress(ConfigItemDesc desc)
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
                // The reference is stored as passed; later Data or XmlString writes change the
                // caller's MacAddress.
                this.configValue = (MacAddress)value;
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
                // The wire layout is 5 bytes: the device type, then the unique id as
                // little-endian. For example, type 3 with id 0x00000102 gives 03 02 01 00 00.
                return new[]
                               {
                                   this.configValue.DeviceType,
                                   (byte)this.configValue.UniqueId,
                                   (byte)(this.configValue.UniqueId >> 8),
                                   (byte)(this.configValue.UniqueId >> 16),
                                   (byte)(this.configValue.UniqueId >> 24)
                               };
            }

            set
            {
                this.configValue.DeviceType = value[0];
                // This needs at least 5 bytes. The device type is already set if the id read
                // fails.
                this.configValue.UniqueId = value[1] | ((uint)value[2] << 8) | ((uint)value[3] << 16) | ((uint)value[4] << 24);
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
                // The getter relies on MacAddress.ToString producing the "type:id" form that the
                // setter parses; changing that format breaks saved files.
                return this.configValue.ToString();
            }

            set
            {
                var valArray = value.Split(new[] { ':' });
                // Exactly one colon is allowed; "3:258" parses as type 3, id 258.
                if (valArray.Length != 2)
                {
                    throw new InvalidCastException("mac address format mismatch");
                }

                this.configValue.DeviceType = Convert.ToByte(valArray[0].Trim());
                this.configValue.UniqueId = Convert.ToUInt32(valArray[1].Trim());
            }
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "value has to be type \"object\"")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "value has to be type \"object\"")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "value has to be type \"object\"")]
        public override string ToString()
        {
            // {3} is the name; the argument order must match the indexes.
            return string.Format(CultureInfo.InvariantCulture, "{3} = MacAddress {0} (deviceType={1}, uniqueId={2})", this.configValue, this.configValue.DeviceType, this.configValue.UniqueId, this.Name);
        }
    }
}
