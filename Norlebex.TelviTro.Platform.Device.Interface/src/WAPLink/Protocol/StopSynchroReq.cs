/*
 * Builds a Command-protocol stop-synchro request with one Activate byte after the command.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class StopSynchroReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Activate = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Activate = 1,
        }

        /// <summary>
        /// Header length 2 counts the command and the Activate byte at offset 17. Activate is not
        /// set here, so the caller writes it.
        /// </summary>
        public StopSynchroReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Command, dest)
        {
            this.Command = CommandCommand.StopSynchroReq;
            this.Header.Length = 2;
        }

        public CommandCommand Command
        {
            get
            { return (CommandCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        /// <summary>
        /// Any byte value passes, and the code gives no meaning to particular values.
        /// </summary>
        public byte Activate
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Activate ); }

            set
            { this.SetInt8U( (int) FieldOffset.Activate, value ); }
        }
    }
}
