//==================================================================================
// Source: WAP_PAN_Monitoring_d001_0020_0010_v1.01.xls March-21st-2012
//==================================================================================

using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Parses a file-system confirmation that returns a batch of fixed-size entries: a command
    /// byte, a two-byte position, a one-byte entry count, then the entries.
    /// </summary>
    public class HeliosReadUsageTimeCfm : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Position,
            /// <summary>
            /// Position is two bytes wide, so Length cannot use the implicit +1 and is placed at
            /// Position + 2, that is Offset.Header + 3. Entries then follows at Offset.Header + 4.
            /// </summary>
            Length = Position + sizeof(UInt16),
            Entries,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Position = 2,
            Length = 1,
        }
        #endregion

        public HeliosReadUsageTimeCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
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

        public byte Length
        {
            get { return GetInt8U((short)FieldOffset.Length); }
            set { SetInt8U((short)FieldOffset.Length, value); }
        }

        /// <summary>
        /// Accepts the ReadUsageTimeCfm command code. There is no status byte to check.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.FileSystem &&
                    Command == FileSystemCommand.ReadUsageTimeCfm;
            }
        }

        /// <summary>
        /// Copies twelve bytes per entry starting at byte 20 + index * 12, so index 2 reads bytes
        /// 44 to 55. An index of Length or more throws ArgumentOutOfRangeException. The position
        /// argument goes to the record unchanged rather than being taken from the Position field.
        /// </summary>
        public HeliosUsageTimeRecord this[UInt32 position, int index]
        {
            get
            {
                if (index >= Length)
                    throw new ArgumentOutOfRangeException("index");

                byte[] time = new byte[8 + 4];
                GetBytes(20 + index * 12, time);

                return new HeliosUsageTimeRecord(position, time);
            }
        }
    }
}
