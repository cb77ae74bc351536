/*
 * Builds the RevisionReq request. Packet writes the report ID, the Download type and the 0xA5
 * header; the only field added here is the command byte at logical offset 2.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class RevisionReq : Packet
    {
        public RevisionReq(HidDevice dev) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.RevisionReq;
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
