/*
 * Builds an erase request for an address range. The constructor writes the command byte, then
 * StartAddress and EndAddess as little-endian 32-bit values at logical offsets 3 and 7, which are
 * array indices 4 to 7 and 8 to 11.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class EraseFlashBlockReq : Packet
    {
        public EraseFlashBlockReq(HidDevice dev, uint startAddress, uint endAddress) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.EraseFlashBlockReq;
            StartAddress = startAddress;
            // The two addresses are not compared or checked. A start of 0x1000 and an end of
            // 0x1FFF go out as bytes 00 10 00 00 and FF 1F 00 00.
            EndAddess = endAddress;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            StartAddress = 3,
            EndAddess = 7,
        };

        private enum FieldSize : short
        {
            Command = 1,
            StartAddress = 4,
            EndAddess = 4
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

        public uint StartAddress
        {
            get
            {
                return GetInt32U((int)FieldOffset.StartAddress);
            }
            set
            {
                SetInt32U((int)FieldOffset.StartAddress, value);
            }
        }

        public uint EndAddess
        {
            get
            {
                return GetInt32U((int)FieldOffset.EndAddess);
            }
            set
            {
                SetInt32U((int)FieldOffset.EndAddess, value);
            }
        }
    }
}
