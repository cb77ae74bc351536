/*
 * Builds the commit-write-buffer request. Packet allocates the report and tags it Download; the
 * constructor then sets the command byte and writes the supplied CRC as a little-endian 32-bit
 * Checksum at logical offsets 3 to 6.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class CommitWriteBufferReq : Packet
    {
        public CommitWriteBufferReq(HidDevice dev, uint crc) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.CommitWriteBufferReq;
            // The crc argument is stored exactly as given; nothing is computed here. For example,
            // 0xDEADBEEF becomes EF BE AD DE at array indices 4 to 7.
            Checksum = crc;
        }
        private enum FieldOffset : short
        {
            Command = 2,
            Checksum = 3,
        };

        private enum FieldSize : short
        {
            Command = 1,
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

        public uint Checksum
        {
            get
            {
                return GetInt32U((int)FieldOffset.Checksum);
            }
            set
            {
                SetInt32U((int)FieldOffset.Checksum, value);
            }
        }
    }
}
