namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Configuration item of type DspConfiguration.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemDspConfig : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private DspConfiguration configValue = new DspConfiguration();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemDspConfig" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemDspConfig(ConfigItemDesc desc)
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
                // The instance is kept by reference, not copied; a wrong type throws
                // InvalidCastException.
                this.configValue = (DspConfiguration)value;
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
                // The wire form is a single byte holding the Configuration value.
                return new[]
                               {
                                   this.configValue.Configuration
                               };
            }

            set
            {
                // Only the first byte is read; an empty array throws IndexOutOfRangeException and
                // extra bytes are ignored.
                this.configValue.Configuration = value[0];
            }
        }

        /// <summary>
        /// Gets or sets the XML string.
        /// </summary>
        /// <value>
        /// The XML string.
        /// </value>
        public override string XmlString
        {
            get
            {
                // The text form is the plain decimal byte, for example "17". It round-trips
                // through the setter below.
                return Convert.ToString(this.configValue.Configuration);
            }

            set
            {
                // A null value throws NullReferenceException at Trim; values outside 0 to 255
                // throw OverflowException.
                this.configValue.Configuration = Convert.ToByte(value.Trim());
            }
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "value has to be type \"object\"")]
        public override string ToString()
        {
            // The display text is the name followed by the DspConfiguration's own ToString text.
            return string.Format(CultureInfo.InvariantCulture, "{0} = DSP Configuration {1}", this.Name, this.configValue);
        }
    }
}
