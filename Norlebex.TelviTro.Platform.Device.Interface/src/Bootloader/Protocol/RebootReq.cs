/*
 * Builds the RebootReq request. Packet supplies the report ID, the Download type and the header
 * byte; the constructor adds only the command byte at logical offset 2.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class RebootReq : Packet
    {
        public RebootReq(HidDevice dev) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.RebootReq;
        }

        private enum FieldOffset : short
        {
            Command = 2,
        };

        private enum FieldSize : short
        {
            Command = 1,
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
    }
}
