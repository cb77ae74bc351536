//==================================================================================
// Source: WAP_PAN_Config_d001_0019_0010_v1.00.xls March-1st-2011
//==================================================================================

using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Parses a configuration read confirmation and turns its payload into a config item, looked up
    /// through the device it came from.
    /// </summary>
    public class ReadDataCfm : Packet
    {
        /// <summary>
        /// Kept only to pass to ConfigItems.GetItem when Item is read.
        /// </summary>
        private IWAPlinkBaseClass dev;
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Status,
            Type,
            /// <summary>
            /// Type is two bytes, so Length is pinned at Type + 2 (Offset.Header + 4), and Value
            /// follows at Offset.Header + 5.
            /// </summary>
            Length = Type + sizeof(UInt16),
            Value,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Type = 2,
            Length = 1,
        }
        #endregion

        public ReadDataCfm(byte[] data, IWAPlinkBaseClass dev, bool crcCheck)
            : base(data, crcCheck)
        {
            this.dev = dev;
        }

        public ConfigurationCommand Command
        {
            get { return (ConfigurationCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        public UInt16 Type
        {
            get { return GetInt16U((short)FieldOffset.Type); }
            set { SetInt16U((short)FieldOffset.Type, value); }
        }

        public byte Length
        {
            get { return GetInt8U((short)FieldOffset.Length); }
            set { SetInt8U((short)FieldOffset.Length, value); }
        }

        /// <summary>
        /// Allocates a fresh array of Length bytes on every read and copies from Offset.Header + 5.
        /// A Length of 0 gives an empty array.
        /// </summary>
        public byte[] Value
        {
            get
            {
                byte[] tmp = new byte[Length];
                GetBytes((short)FieldOffset.Value, tmp);
                return tmp;
            }
        }

        /// <summary>
        /// Resolves the item descriptor for Type, then assigns the raw value to it. A Type with no
        /// known item, or a Data assignment that throws, yields null instead of an exception.
        /// </summary>
        public ConfigItem Item
        {
            get
            {
                ConfigItem res = ConfigItems.GetItem(dev, Type);

                if (res == null)
                    return null;

                try
                {
                    res.Data = Value;
                    return res;
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Status must be exactly 1, so a frame that is intact but reports another status is
        /// rejected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && Header.Type == ProtocolType.Configuration &&
                    Command == ConfigurationCommand.ReadDataCfm && Status == 1;
            }
        }
        /// <summary>
        /// Applies the same type, command and status-1 requirements as IsValid, but builds on the
        /// base check that skips the CRC.
        /// </summary>
        public override bool IsValidWithoutCRC
        {
            get
            {
                return base.IsValidWithoutCRC && Header.Type == ProtocolType.Configuration &&
                    Command == ConfigurationCommand.ReadDataCfm && Status == 1;
            }
        }
    }
}
