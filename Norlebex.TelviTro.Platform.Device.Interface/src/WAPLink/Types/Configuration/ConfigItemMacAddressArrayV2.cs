/*
 * Keeps a fixed-length array of MacAddressV2 entries as one configuration item, each entry holding
 * a 16-bit device type, a 32-bit unique id and a 16-bit feature set id. The item converts the
 * array into a bracketed display string, a packed byte block of eight bytes per entry, and a
 * comma-separated XML text of deviceType:uniqueId:featureSetId triples. All three forms read and
 * write the same field, so the last setter called decides what every getter returns.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Configuration item of type MacAddressV2.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemMacAddressArrayV2 : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private MacAddressV2[] configValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemMacAddressArrayV2" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemMacAddressArrayV2(ConfigItemDesc desc)
            : base(desc)
        {
            // Creates one default entry for each slot of the descriptor length, so Data can be set
            // before any value has been assigned.
            this.configValue = new MacAddressV2[desc.Length];
            for (int i = 0; i < this.configValue.Length; i++)
            {
                this.configValue[i] = new MacAddressV2();
            }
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
                // Gives "[a,b,...]" built from each entry's string form; an empty array gives
                // "[]".
                var sb = new StringBuilder("[");

                var itFirst = true;
                foreach (var m in this.configValue)
                {
                    if (itFirst)
                    {
                        itFirst = false;
                    }
                    else
                    {
                        sb.Append(',');
                    }

                    sb.Append(m);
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
                // Returns the live array rather than a copy.
                return this.configValue;
            }

            set
            {
                // Replaces the array by reference with no length check, so the Data getter
                // afterwards sizes its output from the new array.
                this.configValue = (MacAddressV2[])value;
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
                // Eight bytes per entry, each field written low byte first: DeviceType in two
                // bytes, UniqueId in four, FeatureSetId in two. For example, 0x0102, 0x0A0B0C0D
                // and 0x0304 give 02 01 0D 0C 0B 0A 04 03.
                var data = new byte[this.configValue.Length * 8];
                var dp = 0;
                var cp = 0;
                while (dp < data.Length)
                {
                    data[dp] = (byte)this.configValue[cp].DeviceType;
                    data[dp + 1] = (byte)(this.configValue[cp].DeviceType >> 8);
                    data[dp + 2] = (byte)this.configValue[cp].UniqueId;
                    data[dp + 3] = (byte)(this.configValue[cp].UniqueId >> 8);
                    data[dp + 4] = (byte)(this.configValue[cp].UniqueId >> 16);
                    data[dp + 5] = (byte)(this.configValue[cp].UniqueId >> 24);
                    data[dp + 6] = (byte)this.configValue[cp].FeatureSetId;
                    data[dp + 7] = (byte)(this.configValue[cp].FeatureSetId >> 8);
                    dp += 8;
                    cp++;
                }

                return data;
            }

            set
            {
                var cp = 0;
                var dp = 0;
                // Reads eight bytes for each existing entry, so value needs at least eight times
                // the entry count; extra bytes are ignored.
                while (cp < this.configValue.Length)
                {
                    // Rebuilds each 16-bit field from its two bytes, low byte first; the cast to
                    // ushort is needed because the shifted result is an int.
                    this.configValue[cp].DeviceType = (ushort)(value[dp] | (value[dp + 1] << 8));
                    this.configValue[cp].UniqueId = value[dp + 2] | ((uint)value[dp + 3] << 8) | ((uint)value[dp + 4] << 16) | ((uint)value[dp + 5] << 24);
                    this.configValue[cp].FeatureSetId = (ushort)(value[dp + 6] | (value[dp + 7] << 8));
                    cp++;
                    dp += 8;
                }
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
                var sb = new StringBuilder();

                var itFirst = true;
                foreach (var m in this.configValue)
                {
                    if (itFirst)
                    {
                        itFirst = false;
                    }
                    else
                    {
                        sb.Append(',');
                    }

                    sb.Append(m);
                }

                return sb.ToString();
            }

            set
            {
                // Expects exactly Length comma-separated triples, for example "258:168496141:772"
                // for a single entry.
                var valArray = value.Split(new[] { ',' });
                if (valArray.Length != this.Length)
                {
                    throw new InvalidCastException("array length mismatch");
                }

                // A new array of default entries replaces the old one before parsing starts.
                this.configValue = new MacAddressV2[this.Length];
                for (int i = 0; i < this.configValue.Length; i++)
                {
                    this.configValue[i] = new MacAddressV2();
                }

                for (int i = 0; i < valArray.Length; i++)
                {
                    var macArray = valArray[i].Split(new[] { ':' });
                    // Each triple must have exactly three colon-separated parts; two or four parts
                    // throw InvalidCastException.
                    if (macArray.Length != 3)
                    {
                        throw new InvalidCastException("mac address format mismatch");
                    }

                    // Convert.ToUInt16 throws OverflowException above 65535 and FormatException on
                    // text that is not numeric.
                    this.configValue[i].DeviceType = Convert.ToUInt16(macArray[0].Trim());
                    this.configValue[i].UniqueId = Convert.ToUInt32(macArray[1].Trim());
                    this.configValue[i].FeatureSetId = Convert.ToUInt16(macArray[2].Trim());
                }
            }
        }
    }
}
