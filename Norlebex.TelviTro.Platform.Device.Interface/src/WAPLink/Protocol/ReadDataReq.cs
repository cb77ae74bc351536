//==================================================================================
// Source: WAP_PAN_Config_d001_0019_0010_v1.00.xls March-1st-2011
//==================================================================================

using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a configuration read request: a command byte at Offset.Header, followed by the
    /// two-byte item type to read.
    /// </summary>
    public class ReadDataReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Type
        }

        private enum FieldSize : short
        {
            Command = 1,
            Type = 2,
        }
        #endregion

        /// <summary>
        /// Header.Length 3 is the command byte plus the two-byte Type. The constructor leaves Type
        /// unwritten, so the caller sets it.
        /// </summary>
        public ReadDataReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Configuration, dest)
        {
            Command = ConfigurationCommand.ReadDataReq;
            Header.Length = 3;
        }

        public ConfigurationCommand Command
        {
            get { return (ConfigurationCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        /// <summary>
        /// Written with SetInt16U across Offset.Header + 1 and Offset.Header + 2.
        /// </summary>
        public UInt16 Type
        {
            get { return GetInt16U((short)FieldOffset.Type); }
            set { SetInt16U((short)FieldOffset.Type, value); }
        }
    }
}
