/*
 * Wraps a received WriteMemoryCfm report carrying only command and status bytes at logical offsets
 * 2 and 3. IsValid accepts it only with the 0xA5 header, the Download type, the WriteMemoryCfm
 * command and a zero status.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class WriteMemoryCfm : Packet
    {
        public WriteMemoryCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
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

        public override bool IsValid
        {
            get
            {
                // Index 0 of the report is not examined, so the report ID has no effect on
                // validity.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.WriteMemoryCfm && 
                    Status == 0x00;
            }
        }
    }
}
