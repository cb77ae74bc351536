/*
 * Reads the confirmation of a relay detection cancel: command at offset 16 and status at 17.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class RelayDetectionCancelCfm : Packet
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
        /// Nothing is stamped here, unlike the license confirmations, so Command and Status reflect
        /// the received bytes.
        /// </summary>
        public RelayDetectionCancelCfm( byte[] data, bool crcCheck )
            : base(data, crcCheck)
        {
        }

        public RelayCommand Command
        {
            get
            { return (RelayCommand) this.GetInt8U( (int) FieldOffset.Command ); }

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
            // Status must be exactly 1, so a well-formed reply with status 0 or 2 still counts as
            // invalid.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Relay && this.Command == RelayCommand.RelayDetectionCancelCfm && this.Status == 1; }
        }
    }
}
