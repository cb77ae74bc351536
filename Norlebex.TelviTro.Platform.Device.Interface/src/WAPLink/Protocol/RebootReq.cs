/*
 * Builds a parameterless Command-protocol reboot request addressed to dest over the given HID
 * device.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RebootReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
        }

        private enum FieldSize : short
        {
            Command = 1,
        }

        /// <summary>
        /// The header length of 1 counts only the command byte at offset 16, because the request
        /// carries no other fields.
        /// </summary>
        public RebootReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Command, dest)
        {
            this.Command = CommandCommand.RebootReq;

            this.Header.Length = 1;
        }

        public CommandCommand Command
        {
            get
            { return (CommandCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }
    }
}
