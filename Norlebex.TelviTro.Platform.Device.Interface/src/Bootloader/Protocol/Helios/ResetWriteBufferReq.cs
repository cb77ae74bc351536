/*
 * Builds a Helios bootloader request that resets the write buffer for a 32-bit address, written
 * little-endian after the command byte.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class ResetWriteBufferReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Address = 4
        }

        private enum FieldOffset : short
        {
            Command = 0,
            /// <summary>
            /// Address begins right after the one-byte command, at payload offset 1, which is
            /// report bytes 2 to 5.
            /// </summary>
            Address = FieldOffset.Command + (short)FieldSize.Command
        }

        public ResetWriteBufferReq(HidDevice dev, uint address)
            : base(dev)
        {
            Command = BootloaderCommand.ResetWriteBufferReq;
            Address = address;
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public uint Address
        {
            get { return GetInt32U((short)FieldOffset.Address); }
            set { SetInt32U((short)FieldOffset.Address, value); }
        }
    }
}
