/*
 * Builds a RebootPrmReq request holding the command byte and a 32-bit mode. The mode is written
 * little-endian at logical offsets 3 to 6, which are array indices 4 to 7.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class RebootPrmReq : Packet
    {
        public RebootPrmReq(HidDevice dev, uint mode) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.RebootPrmReq;
            Mode = mode;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Mode = 3,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Mode = 4,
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

        /// <summary>
        /// Private, so the mode can only be set through the constructor; a mode of 2 becomes bytes
        /// 02 00 00 00.
        /// </summary>
        private uint Mode
        {
            get
            {
                return GetInt32U((int)FieldOffset.Mode);
            }
            set
            {
                SetInt32U((int)FieldOffset.Mode, value);
            }
        }
    }
}
