namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Configuration item of type byte array.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemByteArray : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private byte[] configValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemByteArray" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemByteArray(ConfigItemDesc desc)
            : base(desc)
        {
            // The array starts zero-filled at the descriptor's length; Data and the XML setter
            // both depend on that length.
            this.configValue = new byte[desc.Length];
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
                // The capacity is only a hint, allowing up to two digits and a comma per byte plus
                // the bracket. Three-digit values simply make the builder grow.
                var sb = new StringBuilder("[", (3 * this.configValue.Length) + 1);

                var itFirst = true;
                foreach (var b in this.configValue)
                {
                    if (itFirst)
                    {
                        itFirst = false;
                    }
                    else
                    {
                        sb.Append(',');
                    }

                    // Bytes are written in decimal, so {1,255} shows as "[1,255]".
                    sb.Append(b);
                }

                sb.Append(']');

                return sb.ToString();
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
                // The array is stored as passed, not copied, so later changes by the caller show
                // through. A wrong type throws InvalidCastException.
                this.configValue = (byte[])value;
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
                // A copy is returned so that callers cannot change the stored bytes through the
                // result.
                var data = new byte[this.configValue.Length];
                Array.Copy(this.configValue, data, this.configValue.Length);
                return data;
            }

            set
            {
                // Only the configured length is copied. A shorter source throws ArgumentException,
                // and any extra bytes are ignored.
                Array.Copy(value, this.configValue, this.configValue.Length);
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
                // For an empty array the capacity works out to -1, and the StringBuilder
                // constructor throws ArgumentOutOfRangeException for that.
                var sb = new StringBuilder((3 * this.configValue.Length) - 1);

                var itFirst = true;
                foreach (var b in this.configValue)
                {
                    if (itFirst)
                    {
                        itFirst = false;
                    }
                    else
                    {
                        sb.Append(',');
                    }

                    sb.Append(b);
                }

                return sb.ToString();
            }

            set
            {
                // An empty string splits into one element, so it passes only when Length is 1, and
                // then fails in Convert.ToByte.
                var valArray = value.Split(new[] { ',' });
                // The count of values must match the descriptor length exactly. The stored array
                // is left alone when this check fails.
                if (valArray.Length != this.Length)
                {
                    throw new InvalidCastException("array length mismatch");
                }

                // The array is replaced before parsing, so a bad value partway through leaves
                // earlier bytes set and the rest zero.
                this.configValue = new byte[this.Length];
                for (int i = 0; i < valArray.Length; i++)
                {
                    // Convert.ToByte parses with the current culture and throws OverflowException
                    // above 255 or FormatException on non-numbers.
                    this.configValue[i] = Convert.ToByte(valArray[i].Trim());
                }
            }
        }
    }
}
