/*
 * Base for bootloader download packets; every field accessor reads or writes one shared report
 * byte array. Outbound packets get a zeroed array sized to the device's output report, with the
 * static ReportID at index 0. Inbound packets wrap the array they are given. Accessors add 1 to
 * each offset, so logical offset 0 is array index 1. Multi-byte values are little-endian.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public abstract class Packet
    {
        private enum HeaderFieldSizes : short
        {
            Header = 1,
            Type = 1,
        }

        protected enum HeaderFieldOffset : short
        {
            Type = 0,
            Header = 1,
            Data = 2,
        }

        const byte PacketHeader = 0xA5;

        /// <summary>
        /// Static and shared by every packet, and copied into index 0 only at construction. Set it
        /// before building outbound packets; a later change leaves existing packets untouched.
        /// </summary>
        public static byte ReportID { get; set; }

        private byte[] data;

        public Packet(HidDevice dev, ProtocolType type)
        {
            data = new byte[dev.Capabilities.OutputReportByteLength];
            data[0] = ReportID;
            Header = PacketHeader;
            Type = type;
        }

        public Packet(byte[] data)
        {
            // Keeps the caller's array itself, so the setters write into that array and
            // GetReportData returns the same reference.
            this.data = data;
        }

        public byte Header
        {
            get
            {
                return GetInt8U((int)HeaderFieldOffset.Header);
            }
            set
            {
                SetInt8U((int)HeaderFieldOffset.Header, value);
            }
        }

        public ProtocolType Type
        {
            get
            {
                return (ProtocolType)GetInt8U((int)HeaderFieldOffset.Type);
            }
            set
            {
                SetInt8U((int)HeaderFieldOffset.Type, (byte)value);
            }
        }

        public virtual bool IsValid
        {
            get
            {
                // A null array fails here without reading the header. A non-null array shorter
                // than 3 bytes makes the Header read throw.
                return data != null && 
                    Header == PacketHeader;
            }
        }

        public byte[] GetReportData()
        {
            return data;
        }

        protected void SetInt32U(int offset, UInt32 value)
        {
            // Example: 0x12345678 at logical offset 3 writes 78 56 34 12 into array indices 4 to
            // 7.
            data[offset + 1] = (byte)value;
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)(value >> 16);
            data[offset + 4] = (byte)(value >> 24);
        }

        protected UInt32 GetInt32U(int offset)
        {
            return (UInt32)(data[offset + 1] |
                (data[offset + 2] << 8) |
                (data[offset + 3] << 16) |
                (data[offset + 4] << 24));
        }

        protected void SetInt16U(int offset, UInt16 value)
        {
            data[offset + 1] = (byte)value;
            data[offset + 2] = (byte)(value >> 8);
        }

        protected UInt16 GetInt16U(int offset)
        {
            return (ushort)(data[offset + 1] |
                (data[offset + 2] << 8));
        }

        protected void SetInt8U(int offset, byte value)
        {
            data[offset + 1] = value;
        }

        protected byte GetInt8U(int offset)
        {
            return data[offset + 1];
        }

        protected void GetBytes(int offset, byte[] result)
        {
            // Copies result.Length bytes from array index offset+1, so the caller sets the size.
            // Array.Copy throws ArgumentException if fewer bytes remain.
            Array.Copy(data, offset + 1, result, 0, result.Length);
        }
    }
}
