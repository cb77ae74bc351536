/*
 * Builds a Helios bootloader checksum request that names the memory range to check. The range is
 * given as a start address and a byte count, each written as 32-bit little-endian after the
 * command byte.
 */
using System;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class ReadChecksumReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            StartAddress = 4,
            Count = 4
        }

        private enum FieldOffset : short
        {
            Command = 0,
            StartAddress = FieldOffset.Command + (short)FieldSize.Command,
            /// <summary>
            /// Count follows the four address bytes at payload offset 5. In the report, the address
            /// fills bytes 2 to 5 and the count fills bytes 6 to 9.
            /// </summary>
            Count = StartAddress + (short)FieldSize.StartAddress
        }

        /// <summary>
        /// Both values are written unchanged; no range check is made here.
        /// </summary>
        public ReadChecksumReq(HidDevice dev, uint startAddress, uint count)
            : base(dev)
        {
            Command = BootloaderCommand.ReadChecksumReq;
            StartAddress = startAddress;
            Count = count;
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public uint StartAddress
        {
            get { return GetInt32U((short)FieldOffset.StartAddress); }
            set { SetInt32U((short)FieldOffset.StartAddress, value); }
        }

        public uint Count
        {
            get { return GetInt32U((short)FieldOffset.Count); }
            set { SetInt32U((short)FieldOffset.Count, value); }
        }
    }
}
