/*
 * Builds the packet that asks a Helios bootloader to execute from a given address. The base
 * constructor sizes the report from the HID device, and this constructor writes the command byte
 * and a 32-bit jump address.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class ExecuteReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            JumpAddress = 4
        }

        private enum FieldOffset : short
        {
            Command = 0,
            /// <summary>
            /// Offsets are relative to the payload after the report ID, so the address lands in
            /// report bytes 2 to 5, little-endian: 0x08004000 is written as 00 40 00 08.
            /// </summary>
            JumpAddress = FieldOffset.Command + (short)FieldSize.Command,
        }

        public ExecuteReq(HidDevice dev, uint jumpAddress)
            : base(dev)
        {
            Command = BootloaderCommand.ExecuteReq;
            JumpAddress = jumpAddress;
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public uint JumpAddress
        {
            get { return GetInt32U((short)FieldOffset.JumpAddress); }
            set { SetInt32U((short)FieldOffset.JumpAddress, value); }
        }
    }
}
