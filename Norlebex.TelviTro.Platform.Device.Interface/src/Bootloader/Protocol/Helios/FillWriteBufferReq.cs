using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    /// <summary>
    /// Carries one chunk of firmware into the device write buffer. The chunk starts at report byte
    /// 6, after the command byte and the 4-byte size.
    /// </summary>
    public class FillWriteBufferReq : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Size = 4
        }

        private enum FieldOffset : short
        {
            Command = 0,
            Size = FieldOffset.Command + (short)FieldSize.Command,
            Buffer = Size + (short)FieldSize.Size
        }

        public FillWriteBufferReq(HidDevice dev, uint size, Byte[] buffer)
            : base(dev)
        {
            Command = BootloaderCommand.FillWriteBufferReq;
            Size = size;
            // The Buffer getter returns a fresh array and is not the packet storage, so the chunk
            // is copied into the report data, after the report id byte.
            Array.Copy(buffer, 0, GetReportData(), (short)FieldOffset.Buffer + 1, size);
        }

        public static uint DataOffset
        {
            // Offset 5 as seen by callers; the payload actually begins at report byte 6 because of
            // the report id byte.
            get { return (uint)FieldOffset.Buffer; }
        }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public uint Size
        {
            get { return GetInt32U((short)FieldOffset.Size); }
            set { SetInt32U((short)FieldOffset.Size, value); }
        }

        public Byte[] Buffer
        {
            get
            {
                Byte[] b = null;
                    b = new Byte[Size];
                // Reads from FieldOffset.Buffer, past the command byte and the size.
                GetBytes((short)FieldOffset.Buffer, b);
                return b;
            }
            set
            {
                // The whole array is written from report byte 6; it must fit within the report
                // length.
                SetBytes((short) FieldOffset.Buffer,value);
            }
        }
    }
}
