/*
 * Keeps a fixed-length array of RxLoadData entries as one configuration item, each entry holding
 * an RxLoad byte and an EasyGainOffset byte. The item renders the array as a bracketed display
 * string, packs it into two bytes per entry, and reads and writes XML text of
 * rxLoad:easyGainOffset pairs separated by commas. Data, Value and XmlString all share one field,
 * so the last setter called decides what the getters return.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Configuration item of type RxLoad.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemRxLoadArray : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private RxLoadData[] configValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemRxLoadArray" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemRxLoadArray(ConfigItemDesc desc)
            : base(desc)
        {
            // Sizes the array from the descriptor and fills every slot, so the Data setter can
            // assign fields in place.
            this.configValue = new RxLoadData[desc.Length];
            for (int i = 0; i < this.configValue.Length; i++)
            {
                this.configValue[i] = new RxLoadData();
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
                // Joins the string forms of the entries with commas inside brackets; with no
                // entries the result is "[]".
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
                // Returns the array itself, so edits made by the caller change this item.
                return this.configValue;
            }

            set
            {
                // Accepts only an RxLoadData array; the cast throws InvalidCastException
                // otherwise, and the new array's length then governs Data.
                this.configValue = (RxLoadData[])value;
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
                // Two bytes per entry, RxLoad first and then EasyGainOffset; entries {RxLoad 5,
                // offset 2} and {7, 0} give 05 02 07 00.
                var data = new byte[this.configValue.Length * 2];
                var dp = 0;
                var cp = 0;
                while (dp < data.Length)
                {
                    data[dp] = this.configValue[cp].RxLoad;
                    data[dp + 1] = this.configValue[cp].EasyGainOffset;
                    dp += 2;
                    cp++;
                }

                return data;
            }

            set
            {
                var cp = 0;
                var dp = 0;
                // Consumes two bytes per existing entry, so value needs at least twice the entry
                // count; surplus bytes are not read.
                while (cp < this.configValue.Length)
                {
                    this.configValue[cp].RxLoad = value[dp];
                    this.configValue[cp].EasyGainOffset = value[dp + 1];
                    cp++;
                    dp += 2;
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
                // Expects Length pairs, for example "5:2,7:0" for two entries; any other count
                // throws InvalidCastException.
                var valArray = value.Split(new[] { ',' });
                if (valArray.Length != this.Length)
                {
                    throw new InvalidCastException("array length mismatch");
                }

                // Fresh default entries replace the old array before any pair is parsed.
                this.configValue = new RxLoadData[this.Length];
                for (int i = 0; i < this.configValue.Length; i++)
                {
                    this.configValue[i] = new RxLoadData();
                }

                for (int i = 0; i < valArray.Length; i++)
                {
                    var macArray = valArray[i].Split(new[] { ':' });
                    // Each pair must split on ':' into exactly two parts.
                    if (macArray.Length != 2)
                    {
                        throw new InvalidCastException("RxLoad format mismatch");
                    }

                    // Both parts go through Convert.ToByte, which throws OverflowException above
                    // 255 and FormatException on text that is not a number.
                    this.configValue[i].RxLoad = Convert.ToByte(macArray[0].Trim());
                    this.configValue[i].EasyGainOffset = Convert.ToByte(macArray[1].Trim());
                }
            }
        }
    }
}
