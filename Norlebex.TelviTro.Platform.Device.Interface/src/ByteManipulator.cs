using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols
{
    /// <summary>
    /// Typed little-endian access to the byte buffer a message supplies through Data. Offsets
    /// are buffer indexes, with no shift.
    /// </summary>
    public abstract class ByteManipulator
    {
        protected abstract byte[] Data { get; }

        protected byte GetInt8U(int offset)
        {
            return Data[offset];
        }

        protected void SetInt8U(int offset, byte value)
        {
            Data[offset] = value;
        }

        protected UInt16 GetInt16U(int offset)
        {
            return (UInt16)(Data[offset] | (Data[offset + 1] << 8));
        }

        protected void SetInt16U(int offset, UInt16 value)
        {
            Data[offset] = (byte)value;
            Data[offset + 1] = (byte)(value >> 8);
        }

        protected UInt32 GetInt32U(int offset)
        {
            return (UInt32)(Data[offset] |
                (Data[offset + 1] << 8) |
                (Data[offset + 2] << 16) |
                (Data[offset + 3] << 24));
        }

        protected void SetInt32U(int offset, UInt32 value)
        {
            Data[offset] = (byte)value;
            Data[offset + 1] = (byte)(value >> 8);
            Data[offset + 2] = (byte)(value >> 16);
            Data[offset + 3] = (byte)(value >> 24);
        }

        /// <summary>
        /// Fills the whole of result; its length sets how many bytes are read.
        /// </summary>
        protected void GetBytes(int offset, byte[] result)
        {
            Array.Copy(Data, offset, result, 0, result.Length);
        }

        protected void SetBytes(int offset, byte[] value)
        {
            Array.Copy(value, 0, Data, offset, value.Length);
        }
    }
}
