/*
 * Base for overlay protocol messages carried in one HID report. It wraps a byte array whose first
 * byte is never written, followed by a 2-byte header, a 2-byte command and command-specific
 * fields, all little-endian. Request packets allocate a zeroed array the size of the device's
 * output report and stamp the header and command. Confirmation packets wrap a caller-supplied
 * array, such as one returned by HidDevice.Read.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public abstract class Packet
    {
        const byte ReportId = 0;
        /// <summary>
        /// Stored low byte first, so data[1] is 0xAB and data[2] is 0xCD.
        /// </summary>
        const UInt16 PacketHeader = 0xCDAB /* 52651 */;

        /// <summary>
        /// Offsets count from data[1]; Data marks where command fields begin, at data[5].
        /// </summary>
        protected enum HeaderFieldOffset : short { Header = 0, Command = 2, Data = 4 };
        enum HeaderFieldSizes : short { Header = 2, Command = 2 };

        byte[] data;

        /// <summary>
        /// The array length equals OutputReportByteLength, so HidDevice.Write sends it without
        /// padding. A zero length gives an empty array, and the Header setter then throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Packet(HidDevice dev, OverlayRequest command)
        {
            this.data = new byte[dev.Capabilities.OutputReportByteLength];
            this.Header = PacketHeader;
            this.Command = command;
        }

        /// <summary>
        /// Wraps the array without copying or checking it. A null array, as HidDevice.Read returns
        /// on failure, makes IsValid false.
        /// </summary>
        public Packet(byte[] data)
        {
            this.data = data;
        }
        
        public ushort Header { get { return GetInt16U((int) HeaderFieldOffset.Header); } set { SetInt16U((int) HeaderFieldOffset.Header, (ushort) value); } }
        public OverlayRequest Command { get { return (OverlayRequest) GetInt16U((int)HeaderFieldOffset.Command); } set { SetInt16U((int)HeaderFieldOffset.Command, (UInt16) value); } }

        public virtual bool IsValid
        {
            get
            {
                return this.data != null;
            }
        }

        public byte[] GetReportData()
        {
            return this.data;
        }
        
        /// <summary>
        /// Every accessor adds 1, so field offsets skip data[0], the report ID byte, which stays 0
        /// in a new packet. Values are little-endian: SetInt32U(4, 0x12345678) writes 78 56 34 12
        /// into data[5] to data[8].
        /// </summary>
        protected void SetInt32U(int offset, UInt32 value)
        {
            this.data[1+offset+0] = (byte)(value);
            this.data[1+offset+1] = (byte)(value>>8);
            this.data[1+offset+2] = (byte)(value>>16);
            this.data[1+offset+3] = (byte)(value>>24);
        }

        protected UInt32 GetInt32U(int offset)
        {
            return ((UInt32)this.data[1+offset+0]) + ((UInt32)this.data[1+offset+1]<<8) + ((UInt32)this.data[1+offset+2]<<16) + ((UInt32)this.data[1+offset+3]<<24);
        }

        protected void SetInt16U(int offset, UInt16 value)
        {
            this.data[1+offset+0] = (byte)(value);
            this.data[1+offset+1] = (byte)(value>>8);
        }

        protected UInt16 GetInt16U(int offset)
        {
            return (ushort) ((UInt32)this.data[1+offset+0] + ((UInt32)this.data[1+offset+1]<<8));
        }

        protected void SetInt8U(int offset, Byte value)
        {
            this.data[1+offset] = value;
        }

        protected Byte GetInt8U(int offset)
        {
            return this.data[1+offset];
        }

        /// <summary>
        /// Copies result.Length bytes starting at data[1+offset]; the length of the caller's array
        /// sets the count.
        /// </summary>
        protected void GetBytes(int offset, byte[] result)
        {
            Array.Copy(data, 1+offset, result, 0, result.Length);
        }
    }
}
