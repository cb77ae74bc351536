/*
 * Wraps a received ReadMemoryExtCfm report together with a payload length supplied by the caller.
 * The header fields are checked by IsValid. Payload copies that many bytes out of the report,
 * starting after the command and status bytes.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class ReadMemoryExtCfm : Packet
    {
        /// <summary>
        /// Set only by the constructor; it fixes how many bytes Payload returns, since the report
        /// itself stores no length here.
        /// </summary>
        private uint PayloadLenght;

        public ReadMemoryExtCfm(byte[] data, uint payloadLenght) : base(data)
        {
            PayloadLenght = payloadLenght;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            Payload = 7,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Payload = 4,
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

        public byte[] Payload
        {
            get
            {
                // Allocates a new array on each read, so callers get an independent copy. With a
                // length of 4, bytes come from array indices 8 to 11 (logical offset 7 plus the
                // report-ID shift). If the report holds fewer bytes, GetBytes throws
                // ArgumentException.
                var res = new byte[PayloadLenght];
                GetBytes((int)FieldOffset.Payload, res);
                return res;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Payload stays readable when this returns false; validity is not checked before
                // copying.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.ReadMemoryExtCfm && 
                    Status == 0x00;
            }
        }
    }
}
