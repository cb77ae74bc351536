//==================================================================================
// Source: WAP_PAN_Monitoring_d001_0020_0010_v1.01.xls March-21st-2012
//==================================================================================

using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a file-system request for usage-time entries, made of a command byte, a two-byte
    /// Position and a one-byte ReadN.
    /// </summary>
    public class ReadUsageTimeReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Position,
            /// <summary>
            /// The explicit value is needed because the implicit +1 after Position would overlap
            /// its second byte, so ReadN is placed at Position + 2.
            /// </summary>
            ReadN = Position + sizeof(UInt16),
        }

        private enum FieldSize : short
        {
            Command = 1,
            Position = 2,
            ReadN = 1,
        }
        #endregion

        /// <summary>
        /// Header.Length 4 equals the 1 + 2 + 1 payload bytes. The constructor writes only the
        /// command, leaving Position and ReadN to the caller.
        /// </summary>
        public ReadUsageTimeReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.FileSystem, dest)
        {
            Command = FileSystemCommand.ReadUsageTimeReq;
            Header.Length = 4;
        }

        public FileSystemCommand Command
        {
            get { return (FileSystemCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public UInt16 Position
        {
            get { return GetInt16U((short)FieldOffset.Position); }
            set { SetInt16U((short)FieldOffset.Position, value); }
        }

        /// <summary>
        /// A single byte, so it holds 0 to 255.
        /// </summary>
        public byte ReadN
        {
            get { return GetInt8U((short)FieldOffset.ReadN); }
            set { SetInt8U((short)FieldOffset.ReadN, value); }
        }
    }
}
