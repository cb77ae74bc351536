/*
 * Base for Helios bootloader packets, holding one report buffer whose byte 0 is the report ID and
 * whose payload starts at byte 1. Subclasses define field offsets relative to that payload and
 * reach them through the protected helpers. Every helper adds one to the offset, and multi-byte
 * values are stored little-endian.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public abstract class HeliosPacket
    {
        protected enum HeaderFieldOffset : short
        {
            Data = 0
        }

        private byte[] data;

        /// <summary>
        /// First byte of the message
        /// </summary>
        public static byte ReportID { get; set; }

        /// <summary>
        /// ReportID is static and is read only here, so it must be set before any outgoing packet
        /// is built. Changing it later does not alter packets that already exist.
        /// </summary>
        public HeliosPacket(HidDevice dev)
        {
            data = new byte[dev.Capabilities.OutputReportByteLength];
            data[0] = ReportID;
        }

        /// <summary>
        /// Keeps the caller's array reference, so setters write into that same array.
        /// </summary>
        public HeliosPacket(byte[] data)
        {
            this.data = data;
        }

        public virtual bool IsValid { get { return data != null; } }

        public byte[] GetReportData()
        {
            return data;
        }

        protected void SetInt32U(int offset, uint value)
        {
            data[offset + 1] = (byte)(value);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)(value >> 16);
            data[offset + 4] = (byte)(value >> 24);
        }

        protected uint GetInt32U(int offset)
        {
            // At offset 0 this reads report bytes 1 to 4. Bytes 78 56 34 12 give 0x12345678.
            return (uint)((uint)data[offset + 1] | (uint)data[offset + 2] << 8 | (uint)data[offset + 3] << 16 | (uint)data[offset + 4] << 24);
        }

        protected void SetInt16U(int offset, ushort value)
        {
            data[offset + 1] = (byte)(value);
            data[offset + 2] = (byte)(value >> 8);
        }

        protected ushort GetInt16U(int offset)
        {
            return (ushort)((ushort)data[offset + 1] | (ushort)data[offset + 2] << 8);
        }

        protected void SetInt8U(int offset, byte value)
        {
            data[offset + 1] = (byte)(value);
        }

        protected byte GetInt8U(int offset)
        {
            return data[offset + 1];
        }

        protected void GetBytes(int offset, byte[] result)
        {
            // Copies result.Length bytes, so the caller sizes the array to choose how much is
            // read.
            Array.Copy(data, offset + 1, result, 0, result.Length);
        }

        protected void SetBytes(int offset, byte[] buffer)
        {
            Array.Copy(buffer, 0, data, offset + 1, buffer.Length);
        }
    }
}
