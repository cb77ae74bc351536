/*
 * Builds the one-byte version request for a Helios bootloader. The base constructor allocates a
 * report of the device's output length with the report ID in byte 0, and this constructor puts the
 * command in byte 1.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class GetVersionReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1
        }

        private enum FieldOffset : short 
        {
            Command = 0
        }

        public GetVersionReq(HidDevice dev)
            : base(dev) 
        {
            Command = BootloaderCommand.GetVersionReq;
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }
    }
}
