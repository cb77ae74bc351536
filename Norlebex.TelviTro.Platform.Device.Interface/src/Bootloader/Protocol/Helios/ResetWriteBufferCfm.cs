/*
 * Parses the Helios bootloader's confirmation of a write buffer reset: a command byte, a status
 * byte, then a 32-bit buffer size.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public class ResetWriteBufferCfm : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            BufferSize = 4
        }

        private enum FieldOffset : short
        {
            Command = 0,
            Status = FieldOffset.Command + (short)FieldSize.Command,
            /// <summary>
            /// BufferSize starts at payload offset 2, so it is read from report bytes 3 to 6,
            /// little-endian.
            /// </summary>
            BufferSize = Status + (short)FieldSize.Status,
        }

        public ResetWriteBufferCfm(byte[] data)
            : base(data) { }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        public uint BufferSize
        {
            get { return GetInt32U((short)FieldOffset.BufferSize); }
            set { SetInt32U((short)FieldOffset.BufferSize, value); }
        }

        public override bool IsValid
        {
            // False for a null report, a different command byte or any non-zero status. Check it
            // before trusting BufferSize.
            get { return base.IsValid && Command == BootloaderCommand.ResetWriteBufferCfm && Status == 0; }
        }
    }
}
