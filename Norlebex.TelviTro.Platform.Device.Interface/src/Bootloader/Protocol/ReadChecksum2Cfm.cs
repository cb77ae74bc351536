/*
 * Interprets a received ReadChecksum2Cfm report. The command and status bytes sit at logical
 * offsets 2 and 3. The 32-bit Checksum follows at logical offsets 4 to 7, assembled low byte
 * first. IsValid requires the 0xA5 header, the Download type, this command and a zero status.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class ReadChecksum2Cfm : Packet
    {
        public ReadChecksum2Cfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            Checksum = 4,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Checksum = 4,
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

        public uint Checksum
        {
            get
            {
                // Reads array indices 5 to 8 regardless of Status; bytes 10 20 30 40 there read as
                // 0x40302010.
                return GetInt32U((int)FieldOffset.Checksum);
            }

            set
            {
                SetInt32U((int)FieldOffset.Checksum, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                // A nonzero status rejects the packet even when the header and command match.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.ReadChecksum2Cfm &&
                    Status == 0x00;
            }
        }
    }
}
