/*
 * Builds a Helios bootloader reboot request that carries one mode byte after the command byte.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class RebootPrmReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Mode = 1
        }

        private enum FieldOffset : short
        {
            Command = 0,
            /// <summary>
            /// Mode sits at payload offset 1, which is report byte 2.
            /// </summary>
            Mode = FieldOffset.Command + (short)FieldSize.Command
        }

        public RebootPrmReq(HidDevice dev, byte mode)
            : base(dev)
        {
            Command = BootloaderCommand.RebootPrmReq;
            Mode = mode;
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        /// <summary>
        /// Mode is private, so the value can only be chosen through the constructor. The byte is
        /// written exactly as given.
        /// </summary>
        private byte Mode
        {
            get { return GetInt8U((short)FieldOffset.Mode); }
            set { SetInt8U((short)FieldOffset.Mode, (byte)value); }
        }
    }
}
