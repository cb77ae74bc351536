/*
 * Builds a fill-write-buffer request carrying a 32-bit Size at logical offsets 3 to 6. The bytes
 * at logical offsets 7 to 10 are never written and stay zero from the freshly allocated report
 * array.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class FillWriteBufferReq : Packet
    {
        public FillWriteBufferReq(HidDevice dev, uint size) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.FillWriteBufferReq;
            Size = size;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Size = 3,
            Dummy = 7,
            Data = 11,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Size = 4,
            Dummy = 4,
        };

        public static uint DataOffset
        {
            get
            {
                // Returns logical offset 11 without the report-ID shift; since Packet's accessors
                // add 1, the first data byte sits at array index 12.
                return (uint)FieldOffset.Data;
            }
        }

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

        public uint Size
        {
            get
            {
                return GetInt32U((int)FieldOffset.Size);
            }

            set
            {
                SetInt32U((int)FieldOffset.Size, value);
            }
        }
    }
}
