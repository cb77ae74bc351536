//==================================================================================
// Source: WAP_PAN_Link_d001_0018_0010_v1.00.xls Feb-16st-2011
//==================================================================================

using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Wraps a command-protocol ping confirmation made of three one-byte fields: command, status
    /// and a trailing byte, at Offset.Header through Offset.Header + 2.
    /// </summary>
    public class PingCfm : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Status,
            Byte,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Byte = 1
        }
        #endregion

        public PingCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
        }

        /// <summary>
        /// Cast from the stored byte. An unknown code yields an enum value with no named member,
        /// which simply fails the IsValid comparison.
        /// </summary>
        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        /// <summary>
        /// Returned as a raw byte. Nothing here compares it with the Byte sent in PingReq.
        /// </summary>
        public byte Byte
        {
            get { return GetInt8U((short)FieldOffset.Byte); }
            set { SetInt8U((short)FieldOffset.Byte, value); }
        }

        /// <summary>
        /// Requires base validity, the Command type, the PingCfm command and status 1. If any of
        /// these fails, the ping confirmation is invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && Header.Type == ProtocolType.Command && Command == CommandCommand.PingCfm && Status == 1;
            }
        }
    }
}
