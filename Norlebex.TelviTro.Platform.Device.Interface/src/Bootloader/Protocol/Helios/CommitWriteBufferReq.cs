/*
 * Builds a commit request on the HeliosPacket layout, whose offsets start at 0 rather than 2. The
 * command byte sits at offset 0, a 4-byte Crc32 at offsets 1 to 4 and a 4-byte Adler32 at offsets
 * 5 to 8, all written through HeliosPacket's accessors.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class CommitWriteBufferReq : HeliosPacket
    {
        public CommitWriteBufferReq(HidDevice dev, uint crc32, uint adler32) : base(dev)
        {
            Command = BootloaderCommand.CommitWriteBufferReq;
            // Both checksums are stored as passed in, after the command byte is set; neither is
            // computed or compared here.
            Crc32 = crc32;
            Adler32 = adler32;
        }

        private enum FieldOffset : short
        {
            Command = 0,
            Crc32 = 1,
            Adler32 = 5,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Crc32 = 4,
            Adler32 = 4,
        };

        public BootloaderCommand Command
        {
            get
            {
                return (BootloaderCommand)GetInt8U((int)FieldOffset.Command);
            }
            set
            {
                SetInt8U((int)FieldOffset.Command, (byte)value);
            }
        }

        public uint Crc32
        {
            get
            {
                return GetInt32U((int)FieldOffset.Crc32);
            }
            set
            {
                SetInt32U((int)FieldOffset.Crc32, value);
            }
        }

        public uint Adler32
        {
            get
            {
                return GetInt32U((int)FieldOffset.Adler32);
            }
            set
            {
                SetInt32U((int)FieldOffset.Adler32, value);
            }
        }
    }
}
