/*
 * Interprets a received ReadMemoryCfm report. Command and Status are single bytes at logical
 * offsets 2 and 3. Count is a little-endian 32-bit value at logical offsets 4 to 7. IsValid
 * requires the 0xA5 header, the Download type, the ReadMemoryCfm command and a zero status.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class ReadMemoryCfm : Packet
    {
        public ReadMemoryCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            Count = 4,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Count = 4,
        };

        public DownloadCommand Command
        {
            get
            {
                return (DownloadCommand)GetInt8U((int)FieldOffset.Command);
            }

            set
            {
                SetInt8U((int)FieldOffset.Command, (byte)value);
            }
        }

        public byte Status
        {
            get
            {
                return GetInt8U((int)FieldOffset.Status);
            }

            set
            {
                SetInt8U((int)FieldOffset.Status, value);
            }
        }

        public uint Count
        {
            get
            {
                // Reads array indices 5 to 8; bytes 40 00 00 00 there give 64. Nothing limits the
                // value to the report length.
                return GetInt32U((int)FieldOffset.Count);
            }

            set
            {
                SetInt32U((int)FieldOffset.Count, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                // Any status other than 0x00 makes the packet invalid, even when every other field
                // matches.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.ReadMemoryCfm &&
                    Status == 0x00;
            }
        }
    }
}
