/*
 * Reads the reply to a relay receive request: command at 16, status at 17, one shared
 * length-or-error byte at 18, then a payload from 19. Three 16-bit readings follow, placed by
 * Status. With status 2 they sit after the payload rounded up to an even length; with any other
 * status they start right at offset 19. IsValid checks only the header type and the command,
 * leaving the status to the caller.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class RelayReceiveCfm : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
            ReceiveLengthErrorCode = 18,
            Data = 19,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            ReceiveLengthErrorCode = 1,
        }

        public RelayReceiveCfm( byte[] data, bool crcCheck )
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

        /// <summary>
        /// ReceiveLength and ErrorCode read and write the same byte at offset 18. Neither looks at
        /// Status, so the caller decides which meaning applies.
        /// </summary>
        public byte ReceiveLength
        {
            get
            { return this.GetInt8U( (int) FieldOffset.ReceiveLengthErrorCode ); }

            set
            { this.SetInt8U( (int) FieldOffset.ReceiveLengthErrorCode, value ); }
        }

        public byte ErrorCode
        {
            get
            { return this.GetInt8U( (int) FieldOffset.ReceiveLengthErrorCode ); }

            set
            { this.SetInt8U( (int) FieldOffset.ReceiveLengthErrorCode, value ); }
        }

        public byte[] Data
        {
            get
            {
                // Allocates exactly ReceiveLength bytes, so a length of 0 yields an empty array.
                byte[] result = new byte[this.ReceiveLength];
                this.GetBytes( (int) FieldOffset.Data, result );
                return result;
            }
        }

        public ushort ChannelNoise
        {
            get
            {
                // Rounds the payload length up to an even count: ReceiveLength 5 gives 6, and 4
                // stays 4.
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                // Only status 2 places the readings after the payload; any other status drops the
                // offset to 0, so ChannelNoise reads offset 19. Example: status 2 with length 5
                // puts ChannelNoise at 25, RssiPreamble at 27 and RssiFreeze at 29.
                len = this.Status == 2 ? len : 0;
                return this.GetInt16U( (int) FieldOffset.Data + len );
            }

            set
            {
                // The setter repeats the getter's offset rule, so Status and ReceiveLength must
                // already hold their final values before a reading is written.
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                len = this.Status == 2 ? len : 0;
                this.SetInt16U( (int) FieldOffset.Data + len, value );
            }
        }

        public ushort RssiPreamble
        {
            get
            {
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                len = this.Status == 2 ? len : 0;
                return this.GetInt16U( (int) FieldOffset.Data + len + 2 );
            }

            set
            {
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                len = this.Status == 2 ? len : 0;
                this.SetInt16U( (int) FieldOffset.Data + len + 2, value );
            }
        }

        public ushort RssiFreeze
        {
            get
            {
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                len = this.Status == 2 ? len : 0;
                return this.GetInt16U( (int) FieldOffset.Data + len + 4 );
            }

            set
            {
                int len = this.ReceiveLength % 2 == 0 ? this.ReceiveLength : this.ReceiveLength + 1;
                len = this.Status == 2 ? len : 0;
                this.SetInt16U( (int) FieldOffset.Data + len + 4, value );
            }
        }

        public override bool IsValid
        {
            // There is no Status test here, unlike RelaySendCfm and the detection confirmations,
            // so a reply with any status passes.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Relay && this.Command == RelayCommand.RelayReceiveCfm; }
        }
    }
}
