/*
 * Reads a minor-revision confirmation from a received report. Command and Status are single bytes
 * at logical offsets 2 and 3. MinorRevision is a little-endian 32-bit value at logical offsets 4
 * to 7, which are array indices 5 to 8 after the report ID byte.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class MinorRevisionCfm : Packet
    {
        public MinorRevisionCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            MinorRevision = 4,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            MinorRevision = 4,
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

        public uint MinorRevision
        {
            get
            {
                // Example: bytes 03 00 00 00 at array indices 5 to 8 read as 3. The getter returns
                // a value even when IsValid is false.
                return GetInt32U((int)FieldOffset.MinorRevision);
            }

            set
            {
                SetInt32U((int)FieldOffset.MinorRevision, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.MinorRevisionCfm &&
                    Status == 0x00;
            }
        }
    }
}
