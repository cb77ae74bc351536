/*
 * Parses a Helios bootloader checksum confirmation from a received report: a command byte, a
 * status byte, then a CRC-32 and an Adler-32 value, each read as 32-bit little-endian.
 */
using System.Runtime.InteropServices;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class ReadChecksumCfm : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Crc32 = 4,
            Adler32 = 5
        }

        private enum FieldOffset : short
        {
            /// <summary>
            /// The offsets come to Command 0, Status 1, Crc32 2 and Adler32 6. With the report ID
            /// byte in front, the CRC is read from report bytes 3 to 6 and the Adler value from
            /// bytes 7 to 10.
            /// </summary>
            Command = 0,
            Status = FieldOffset.Command + (short)FieldSize.Command,
            Crc32 = FieldOffset.Status + (short)FieldSize.Status,
            Adler32 = FieldOffset.Crc32 + (short)FieldSize.Crc32
        }

        /// <summary>
        /// Parses the given data as a ReadChecksumCfm message.
        /// </summary>
        public ReadChecksumCfm(byte[] data)
            : base(data) {}

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        public uint Crc32
        {
            get { return GetInt32U((short)FieldOffset.Crc32); }
            set { SetInt32U((short)FieldOffset.Crc32, value); }
        }

        public uint Adler32
        {
            get { return GetInt32U((short)FieldOffset.Adler32); }
            set { SetInt32U((short)FieldOffset.Adler32, value); }
        }

        public override bool IsValid
        {
            // Only a non-null report whose command byte is ReadChecksumCfm and whose status is 0
            // is valid.
            get { return base.IsValid && Command == BootloaderCommand.ReadChecksumCfm && Status == 0; }
        }
    }
}
