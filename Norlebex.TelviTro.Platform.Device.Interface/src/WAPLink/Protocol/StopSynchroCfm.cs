/*
 * Reads the confirmation of a stop-synchro request: command at offset 16 and status at 17, under
 * the Command protocol type.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class StopSynchroCfm : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
        }

        /// <summary>
        /// Nothing is stamped here, so Command and Status reflect the received bytes.
        /// </summary>
        public StopSynchroCfm( byte[] data, bool crcCheck )
            : base(data, crcCheck)
        {
        }

        public CommandCommand Command
        {
            get
            { return (CommandCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte Status
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Status ); }

            set
            { this.SetInt8U( (int) FieldOffset.Status, value ); }
        }

        public override bool IsValid
        {
            // Status must be exactly 1, so a reply with the right type and command but any other
            // status is invalid.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Command && this.Command == CommandCommand.StopSynchroCfm && this.Status == 1; }
        }
    }
}
