//==================================================================================
// Source: WAP_PAN_Link_d001_0018_0010_v1.00.xls Feb-16st-2011
//==================================================================================

using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a command-protocol ping request: a command byte, a two-byte Time value and one
    /// trailing byte.
    /// </summary>
    public class PingReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Time,
            /// <summary>
            /// Time is two bytes wide, so Byte sits at Time + 2, that is Offset.Header + 3, rather
            /// than following by the implicit +1.
            /// </summary>
            Byte = Time + sizeof(UInt16)
        }

        private enum FieldSize : short
        {
            Command = 1,
            Time = 2,
            Byte = 1
        }
        #endregion

        /// <summary>
        /// Header.Length 4 covers the whole payload of 1 + 2 + 1 bytes. The constructor writes only
        /// the command and does not write Time or Byte.
        /// </summary>
        public PingReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Command, dest)
        {
            Command = CommandCommand.PingReq;
            Header.Length = 4;
        }

        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public UInt16 Time
        {
            get { return GetInt16U((short)FieldOffset.Time); }
            set { SetInt16U((short)FieldOffset.Time, value); }
        }

        public byte Byte
        {
            get { return GetInt8U((short)FieldOffset.Byte); }
            set { SetInt8U((short)FieldOffset.Byte, value); }
        }
    }
}
