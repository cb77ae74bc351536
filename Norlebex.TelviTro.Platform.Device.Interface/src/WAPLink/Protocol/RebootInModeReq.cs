/*
 * Builds a Command-protocol request that asks the destination device to reboot into the mode byte
 * given at construction.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RebootInModeReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Mode = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Mode = 1,
        }

        /// <summary>
        /// Header length 2 covers the command byte at 16 and the mode byte at 17. Mode is private,
        /// so this constructor is the only place that sets it.
        /// </summary>
        public RebootInModeReq( HidDevice dev, uint dest, byte mode )
            : base(dev, ProtocolType.Command, dest)
        {
            this.Command = CommandCommand.RebootInModeReq;

            this.Header.Length = 2;
            this.Mode = mode;
        }

        public CommandCommand Command
        {
            get
            { return (CommandCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        private byte Mode
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Mode ); }

            set
            { this.SetInt8U( (int) FieldOffset.Mode, value ); }
        }
    }
}
