/*
 * Builds a ResetWriteBufferReq request. It sets the command byte and a 32-bit Address at logical
 * offsets 3 to 6, which are array indices 4 to 7, low byte first.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class ResetWriteBufferReq : Packet
    {
        public ResetWriteBufferReq(HidDevice dev, uint address) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.ResetWriteBufferReq;
            // Stored as passed; an address of 0x00010000 becomes 00 00 01 00.
            Address = address;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Address = 3,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Address = 4,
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

        public uint Address
        {
            get
            {
                return GetInt32U((int)FieldOffset.Address);
            }
            set
            {
                SetInt32U((int)FieldOffset.Address, value);
            }
        }
    }
}
