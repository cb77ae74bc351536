using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Base class for every WAPLink packet. Byte 0 of the report buffer holds the HID report ID,
    /// and every field offset is counted from the byte after it, so offset N maps to buffer index
    /// N + 1. The 16-byte header comes first, the payload starts at Offset.Header.
    /// </summary>
    public abstract class Packet
    {
        public const int PACKET_HEADER_SIZE = 16;

        protected enum Offset : short
        {
            Header = PACKET_HEADER_SIZE,
        }

        private byte[] data;
        private PacketHeader header;
        private bool crcCheck;
        private bool crcValid;

        /// <summary>
        /// Request: the buffer is sized to the device's output report length and starts with the
        /// device's report ID.
        /// </summary>
        protected Packet(HidDevice dev, ProtocolType type, uint dest)
        {
            data = new byte[dev.Capabilities.OutputReportByteLength];
            data[0] = dev.ReportID;
            header = new PacketHeader(data);
            header.Type = type;
            header.Destination = dest;
        }

        /// <summary>
        /// Received data, wrapped without copying. With crcCheck the CRC is checked here, before
        /// any field is changed, and IsValid reports the result.
        /// </summary>
        protected Packet(byte[] data, bool crcCheck)
        {
            this.data = data;
            this.crcCheck = crcCheck;
            if (HasHeader)
            {
                header = new PacketHeader(data);
                crcValid = header.CalculateCrc() == header.Crc;
            }
        }

        public PacketHeader Header
        {
            get { return header; }
        }

        private bool HasHeader
        {
            get { return data != null && data.Length >= 1 + PACKET_HEADER_SIZE; }
        }

        public virtual bool IsValid
        {
            get { return IsValidWithoutCRC && (!crcCheck || crcValid); }
        }

        public virtual bool IsValidWithoutCRC
        {
            get { return HasHeader; }
        }

        /// <summary>
        /// True when the WAP stack answered with an internal error packet.
        /// </summary>
        public bool IsError
        {
            get { return HasHeader && header.Type == ProtocolType.Error; }
        }

        /// <summary>
        /// Writes the CRC into the header and returns the live buffer, not a copy.
        /// </summary>
        public byte[] GetReportData()
        {
            if (HasHeader)
            {
                header.Crc = header.CalculateCrc();
            }
            return data;
        }

        protected byte GetInt8U(long offset)
        {
            return data[offset + 1];
        }

        protected void SetInt8U(long offset, byte value)
        {
            data[offset + 1] = value;
        }

        protected UInt16 GetInt16U(long offset)
        {
            return PacketHeader.GetInt16U(data, offset);
        }

        protected void SetInt16U(long offset, UInt16 value)
        {
            PacketHeader.SetInt16U(data, offset, value);
        }

        protected UInt32 GetInt32U(long offset)
        {
            return PacketHeader.GetInt32U(data, offset);
        }

        protected void SetInt32U(long offset, UInt32 value)
        {
            PacketHeader.SetInt32U(data, offset, value);
        }

        /// <summary>
        /// Fills the whole of result; its length sets how many bytes are read.
        /// </summary>
        protected void GetBytes(long offset, byte[] result)
        {
            Array.Copy(data, offset + 1, result, 0, result.Length);
        }

        protected void SetBytes(long offset, byte[] value)
        {
            Array.Copy(value, 0, data, offset + 1, value.Length);
        }
    }

    /// <summary>
    /// The 16-byte WAPLink header, read and written in place in the packet buffer (little
    /// endian, after the report ID): type, reserved byte, payload length, destination id, source
    /// id, and a CRC over the header's first 12 bytes and the payload.
    /// </summary>
    public class PacketHeader
    {
        private enum FieldOffset : short
        {
            Type = 0,
            Reserved = 1,
            Length = 2,
            Destination = 4,
            Source = 8,
            Crc = 12,
        }

        private readonly byte[] data;

        internal PacketHeader(byte[] data)
        {
            this.data = data;
        }

        public ProtocolType Type
        {
            get { return (ProtocolType)data[(int)FieldOffset.Type + 1]; }
            set { data[(int)FieldOffset.Type + 1] = (byte)value; }
        }

        /// <summary>
        /// Number of payload bytes after the header.
        /// </summary>
        public ushort Length
        {
            get { return GetInt16U(data, (int)FieldOffset.Length); }
            set { SetInt16U(data, (int)FieldOffset.Length, value); }
        }

        public uint Destination
        {
            get { return GetInt32U(data, (int)FieldOffset.Destination); }
            set { SetInt32U(data, (int)FieldOffset.Destination, value); }
        }

        public uint Source
        {
            get { return GetInt32U(data, (int)FieldOffset.Source); }
            set { SetInt32U(data, (int)FieldOffset.Source, value); }
        }

        public uint Crc
        {
            get { return GetInt32U(data, (int)FieldOffset.Crc); }
            set { SetInt32U(data, (int)FieldOffset.Crc, value); }
        }

        /// <summary>
        /// A payload length beyond the buffer is cut to the buffer.
        /// </summary>
        internal uint CalculateCrc()
        {
            int payload = Math.Min(Length, data.Length - 1 - Packet.PACKET_HEADER_SIZE);
            uint crc = Interface.Crc.Calculate(data, 1, (int)FieldOffset.Crc);
            return Interface.Crc.CalculateCont(data, 1 + Packet.PACKET_HEADER_SIZE, payload, crc);
        }

        internal static UInt16 GetInt16U(byte[] data, long offset)
        {
            return (UInt16)(data[offset + 1] | (data[offset + 2] << 8));
        }

        internal static void SetInt16U(byte[] data, long offset, UInt16 value)
        {
            data[offset + 1] = (byte)value;
            data[offset + 2] = (byte)(value >> 8);
        }

        internal static UInt32 GetInt32U(byte[] data, long offset)
        {
            return (UInt32)(data[offset + 1] |
                (data[offset + 2] << 8) |
                (data[offset + 3] << 16) |
                (data[offset + 4] << 24));
        }

        internal static void SetInt32U(byte[] data, long offset, UInt32 value)
        {
            data[offset + 1] = (byte)value;
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)(value >> 16);
            data[offset + 4] = (byte)(value >> 24);
        }
    }
}
