/*
 * Interprets a received VersionCfm report. Command and Status are single bytes at logical offsets
 * 2 and 3. Version is a little-endian 32-bit value at logical offsets 4 to 7. IsValid requires the
 * 0xA5 header, the Download type, the VersionCfm command and a zero status.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class VersionCfm : Packet
    {
        public VersionCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            Version = 4,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Version = 4,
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

        public uint Version
        {
            get
            {
                // Assembles array indices 5 to 8 low byte first; bytes 01 02 00 00 give 0x0201.
                // Validity is not checked first.
                return GetInt32U((int)FieldOffset.Version);
            }

            set
            {
                SetInt32U((int)FieldOffset.Version, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                // A mismatched command or any nonzero status makes this false, even with a correct
                // header.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.VersionCfm &&
                    Status == 0x00;
            }
        }
    }
}
