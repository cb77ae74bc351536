/*
 * Keeps a fixed-length array of MacAddress entries as one configuration item and turns it into
 * three forms: a bracketed display string, a packed byte block of five bytes per entry, and a
 * comma-separated XML text of deviceType:uniqueId pairs. The constructor sizes the array from the
 * descriptor. Data and XmlString read and write that same field, so whichever setter ran last
 * decides what the other getters return.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Configuration item of type MacAddress.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemMacAddressArray : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private MacAddress[] configValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemMacAddressArray" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemMacAddressArray(ConfigItemDesc desc)
            : base(desc)
        {
            // One entry per descriptor length, each created up front so the Data setter can write
            // into existing entries without allocating.
            this.configValue = new MacAddress[desc.Length];
            for (int i = 0; i < this.configValue.Length; i++)
            {
                this.configValue[i] = new MacAddress();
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
                // Each entry is appended through its own string form, with commas only between
                // entries, so an empty array yields "[]".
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
                // Hands out the live array, not a copy, so changes made by the caller change this
                // item directly.
                return this.configValue;
            }

            set
            {
                // Stores the given array as is; a value of another type fails the cast with
                // InvalidCastException. Its length then decides how many bytes Data returns.
                this.configValue = (MacAddress[])value;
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
                // Five bytes per entry: DeviceType, then UniqueId low byte first. For example,
                // DeviceType 3 and UniqueId 0x01020304 give 03 04 03 02 01. An empty array gives
                // an empty block.
                var data = new byte[this.configValue.Length * 5];
                var dp = 0;
                var cp = 0;
                while (dp < data.Length)
                {
                    data[dp] = this.configValue[cp].DeviceType;
                    data[dp + 1] = (byte)this.configValue[cp].UniqueId;
                    data[dp + 2] = (byte)(this.configValue[cp].UniqueId >> 8);
                    data[dp + 3] = (byte)(this.configValue[cp].UniqueId >> 16);
                    data[dp + 4] = (byte)(this.configValue[cp].UniqueId >> 24);
                    dp += 5;
                    cp++;
                }

                return data;
            }

            set
            {
                var cp = 0;
                var dp = 0;
                // Walks the current entries and reads five bytes for each, so value must hold at
                // least five times the entry count; any bytes past that are ignored.
                while (cp < this.configValue.Length)
                {
                    this.configValue[cp].DeviceType = value[dp];
                    this.configValue[cp].UniqueId = value[dp + 1] | ((uint)value[dp + 2] << 8) | ((uint)value[dp + 3] << 16) | ((uint)value[dp + 4] << 24);
                    cp++;
                    dp += 5;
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
                // Expects one deviceType:uniqueId pair per entry, for example "3:16909060,5:42"
                // when Length is 2.
                var valArray = value.Split(new[] { ',' });
                if (valArray.Length != this.Length)
                {
                    throw new InvalidCastException("array length mismatch");
                }

                // A fresh array of default entries replaces the field before any pair is parsed.
                // Convert.ToByte and Convert.ToUInt32 throw FormatException or OverflowException
                // on text that is not a number or is out of range.
                this.configValue = new MacAddress[this.Length];
                for (int i = 0; i < this.configValue.Length; i++)
                {
                    this.configValue[i] = new MacAddress();
                }

                for (int i = 0; i < valArray.Length; i++)
                {
                    var macArray = valArray[i].Split(new[] { ':' });
                    if (macArray.Length != 2)
                    {
                        throw new InvalidCastException("mac address format mismatch");
                    }

                    this.configValue[i].DeviceType = Convert.ToByte(macArray[0].Trim());
                    this.configValue[i].UniqueId = Convert.ToUInt32(macArray[1].Trim());
                }
            }
        }
    }
}
