/*
 * Builds a ReadMemoryReq request on a fresh zeroed report. It stores the command byte at logical
 * offset 2, StartAddress at logical offsets 3 to 6 and Count at 7 to 10. Both 32-bit values are
 * written low byte first.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class ReadMemoryReq : Packet
    {
        public ReadMemoryReq(HidDevice dev, uint startAddress, uint count) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.ReadMemoryReq;
            StartAddress = startAddress;
            // Neither argument is range-checked; an address of 0x08000000 goes out as 00 00 00 08
            // at array indices 4 to 7.
            Count = count;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            StartAddress = 3,
            Count = 7,
        };

        private enum FieldSize : short
        {
            Command = 1,
            StartAddress = 4,
            Count = 4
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

        public uint Count
        {
            get
            {
                return GetInt32U((int)FieldOffset.Count);
            }
            set
            {
                SetInt32U((int)FieldOffset.Count, value);
            }
        }
    }
}
