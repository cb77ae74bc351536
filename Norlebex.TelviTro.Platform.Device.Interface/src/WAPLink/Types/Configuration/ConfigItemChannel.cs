namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Text;
    using Channels;

    /// <summary>
    /// Configuration item of type channel.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemChannel : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private Channel configValue = new Channel();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemChannel" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemChannel(ConfigItemDesc desc)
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
                // The reference is stored as passed, so the Data and XmlString setters change the
                // caller's Channel object in place.
                this.configValue = (Channel)value;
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
                // The wire layout is 10 bytes: the transmit frequency as a little-endian uint,
                // then the receive frequency likewise, then the number and the band. For example,
                // 0x01020304 is sent as 04 03 02 01.
                return new[]
                           {
                               (byte)this.configValue.TransmitterFrequency,
                               (byte)(this.configValue.TransmitterFrequency >> 8),
                               (byte)(this.configValue.TransmitterFrequency >> 16),
                               (byte)(this.configValue.TransmitterFrequency >> 24),
                               (byte)this.configValue.ReceiverFrequency,
                               (byte)(this.configValue.ReceiverFrequency >> 8),
                               (byte)(this.configValue.ReceiverFrequency >> 16),
                               (byte)(this.configValue.ReceiverFrequency >> 24),
                               this.configValue.Number,
                               (byte)this.configValue.Band
                           };
            }

            set
            {
                // This expects at least 10 bytes and throws IndexOutOfRangeException on fewer.
                // Fields are written one by one, so a failure leaves the earlier ones already
                // changed.
                this.configValue.TransmitterFrequency = value[0] | ((uint)value[1] << 8) | ((uint)value[2] << 16) | ((uint)value[3] << 24);
                this.configValue.ReceiverFrequency = value[4] | ((uint)value[5] << 8) | ((uint)value[6] << 16) | ((uint)value[7] << 24);
                this.configValue.Number = value[8];
                // The band byte is cast without checking, so undefined values are kept as they
                // are.
                this.configValue.Band = (ChannelBand)value[9];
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
                // The text order is band, number, tx, rx, which differs from the wire order; the
                // setter below reads the same order back.
                var sb = new StringBuilder();
                sb.Append((byte)this.configValue.Band);
                sb.Append(',');
                sb.Append(this.configValue.Number);
                sb.Append(',');
                sb.Append(this.configValue.TransmitterFrequency);
                sb.Append(',');
                sb.Append(this.configValue.ReceiverFrequency);
                return sb.ToString();
            }

            set
            {
                var valArray = value.Split(new[] { ',' });
                // Exactly four comma-separated fields are required. Parsing then happens field by
                // field, so a conversion error leaves earlier fields updated.
                if (valArray.Length != 4)
                {
                    throw new InvalidCastException("array length mismatch");
                }

                this.configValue.Band = (ChannelBand)Convert.ToByte(valArray[0].Trim());
                this.configValue.Number = Convert.ToByte(valArray[1].Trim());
                this.configValue.TransmitterFrequency = Convert.ToUInt32(valArray[2].Trim());
                this.configValue.ReceiverFrequency = Convert.ToUInt32(valArray[3].Trim());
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
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "5", Justification = "value has to be type \"object\"")]
        public override string ToString()
        {
            // The arguments are positional, and {5} is the name printed first; changing the
            // argument order must keep these indexes in step.
            return string.Format(CultureInfo.InvariantCulture, "{5} = Channel {0} (band={1}, number={2}, txfreq={3}, rxfreq={4})", this.configValue, this.configValue.Band, this.configValue.Number, this.configValue.TransmitterFrequency, this.configValue.ReceiverFrequency, this.Name);
        }
    }
}
