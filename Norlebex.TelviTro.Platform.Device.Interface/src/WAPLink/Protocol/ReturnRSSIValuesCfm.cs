/*
 * Reads the readings returned by the relay: four 16-bit values at offsets 18, 20, 22 and 24, then
 * a flag byte at 26 and a last-error byte at 27. The layout is fixed, unlike RelayReceiveCfm,
 * where similar readings follow a variable payload. IsValid requires the Relay type, the
 * RelayReturnRSSIValuesCfm command and status 1.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class ReturnRSSIValuesCfm : Packet
    {
        /// <summary>
        /// Each offset is the previous one plus its FieldSize (RssiPreamble is at 18 + 2 = 20), so
        /// resizing one field means shifting every offset after it.
        /// </summary>
        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
            ChannelNoise = 18,
            RssiPreamble = 20,
            RssiFreeze = 22,
            RssiCurrent = 24,
            ShortFlag = 26,
            LastError = 27,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            ChannelNoise = 2,
            RssiPreamble = 2,
            RssiFreeze = 2,
            RssiCurrent = 2,
            ShortFlag = 1,
            LastError = 1,
        }

        /// <summary>
        /// Nothing is stamped, so every property reads back what the device sent.
        /// </summary>
        public ReturnRSSIValuesCfm( byte[] data, bool crcCheck )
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

        public ushort ChannelNoise
        {
            get
            { return this.GetInt16U( (int) FieldOffset.ChannelNoise ); }

            set
            { this.SetInt16U( (int) FieldOffset.ChannelNoise, value ); }
        }

        public ushort RssiPreamble
        {
            get
            { return this.GetInt16U( (int) FieldOffset.RssiPreamble ); }

            set
            { this.SetInt16U( (int) FieldOffset.RssiPreamble, value ); }
        }

        public ushort RssiFreeze
        {
            get
            { return this.GetInt16U( (int) FieldOffset.RssiFreeze ); }

            set
            { this.SetInt16U( (int) FieldOffset.RssiFreeze, value ); }
        }

        public ushort RssiCurrent
        {
            get
            { return this.GetInt16U( (int) FieldOffset.RssiCurrent ); }

            set
            { this.SetInt16U( (int) FieldOffset.RssiCurrent, value ); }
        }

        public byte ShortFlag
        {
            get
            { return this.GetInt8U( (int) FieldOffset.ShortFlag ); }

            set
            { this.SetInt8U( (int) FieldOffset.ShortFlag, value ); }
        }

        public byte LastError
        {
            get
            { return this.GetInt8U( (int) FieldOffset.LastError ); }

            set
            { this.SetInt8U( (int) FieldOffset.LastError, value ); }
        }

        public override bool IsValid
        {
            // With any status other than 1 the packet is invalid, though the reading properties
            // can still be read.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Relay && this.Command == RelayCommand.RelayReturnRSSIValuesCfm && this.Status == 1; }
        }
    }
}
