/*
 * Builds a WriteMemoryExtReq request header. The constructor writes the command byte, a 32-bit
 * StartAddress at logical offsets 3 to 6 and a 32-bit Count at 7 to 10, both low byte first.
 * DataOffset tells callers where data bytes belong after that header.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class WriteMemoryExtReq : Packet
    {
        public WriteMemoryExtReq(HidDevice dev, uint startAddress, uint count) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.WriteMemoryExtReq;
            StartAddress = startAddress;
            // Count is stored as passed and is not checked against the space left after
            // DataOffset.
            Count = count;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            StartAddress = 3,
            Count = 7,
            Data = 11
        };

        private enum FieldSize : short
        {
            Command = 1,
            StartAddress = 4,
            Count = 4
        };

        public static uint DataOffset
        {
            get
            {
                // Returns logical offset 11 without the report-ID shift; Packet's accessors add 1,
                // so the first data byte is at array index 12.
                return (uint)FieldOffset.Data;
            }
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
