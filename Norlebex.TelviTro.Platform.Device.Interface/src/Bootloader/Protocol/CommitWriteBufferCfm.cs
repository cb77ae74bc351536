/*
 * Interprets a received commit-write-buffer confirmation. Command and Status are single bytes at
 * logical offsets 2 and 3. CalculatedChecksum is a little-endian 32-bit value at logical offsets 4
 * to 7. IsValid gates the packet on header, type, command and a zero status.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class CommitWriteBufferCfm: Packet
    {
        public CommitWriteBufferCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            CalculatedChecksum = 4,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            CalculatedChecksum = 4,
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

        public uint CalculatedChecksum
        {
            get
            {
                // Assembles array indices 5 to 8 low byte first. Nothing prevents reading it when
                // IsValid is false, so a failed status still yields whatever bytes were received.
                return GetInt32U((int)FieldOffset.CalculatedChecksum);
            }

            set
            {
                SetInt32U((int)FieldOffset.CalculatedChecksum, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                // Any nonzero status byte fails validation, whatever its value.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.CommitWriteBufferCfm &&
                    Status == 0x00;
            }
        }
    }
}
