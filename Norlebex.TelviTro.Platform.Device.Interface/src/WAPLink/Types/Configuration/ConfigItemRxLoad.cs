namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Configuration item of type RxLoad.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "High number of action classes is intended here.")]
    public class ConfigItemRxLoad : ConfigItem
    {
        /// <summary>
        /// The config value.
        /// </summary>
        private RxLoadData configValue = new RxLoadData();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigItemRxLoad" /> class.
        /// </summary>
        /// <param name="desc">Config item descriptor.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "internal method")]
        internal ConfigItemRxLoad(ConfigItemDesc desc)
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
                // The value is stored by reference; a wrong type throws InvalidCastException.
                this.configValue = (RxLoadData)value;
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
                // The wire form is 2 bytes: the RxLoad byte, then the EasyGainOffset byte.
                return new[]
                               {
                                   this.configValue.RxLoad,
                                   this.configValue.EasyGainOffset
                               };
            }

            set
            {
                // This needs at least 2 bytes; with only one, RxLoad is set before the exception.
                this.configValue.RxLoad = value[0];
                this.configValue.EasyGainOffset = value[1];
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
                // The getter relies on RxLoadData.ToString giving "rxLoad:offset", which is what
                // the setter splits on.
                return this.configValue.ToString();
            }

            set
            {
                var valArray = value.Split(new[] { ':' });
                // Exactly two colon-separated byte values are required, for example "5:2".
                if (valArray.Length != 2)
                {
                    throw new InvalidCastException("RxLoad format mismatch");
                }

                this.configValue.RxLoad = Convert.ToByte(valArray[0].Trim());
                this.configValue.EasyGainOffset = Convert.ToByte(valArray[1].Trim());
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
            return string.Format(CultureInfo.InvariantCulture, "{3} = RxLoad {0} (rxLoad={1}, easyGainOffset={2})", this.configValue, this.configValue.RxLoad, this.configValue.EasyGainOffset, this.Name);
        }
    }
}
