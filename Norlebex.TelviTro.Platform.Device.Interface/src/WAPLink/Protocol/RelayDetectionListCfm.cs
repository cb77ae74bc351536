/*
 * Reads the list of receivers found by relay detection: command at 16, status at 17, a count byte
 * at 18, then that many 4-byte ids packed from offset 19. The ids are read through the indexer.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using System;

    public class RelayDetectionListCfm : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
            NumberRx = 18,
            RxInternalId = 19,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            NumberRx = 1,
            RxInternalId = 4,
        }

        public RelayDetectionListCfm( byte[] data, bool crcCheck )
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

        public byte NumberRx
        {
            get
            { return this.GetInt8U( (int) FieldOffset.NumberRx ); }

            set
            { this.SetInt8U( (int) FieldOffset.NumberRx, value ); }
        }

        public override bool IsValid
        {
            // Any non-zero status is accepted here, unlike the other relay confirmations, so only
            // status 0 fails.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Relay && this.Command == RelayCommand.RelayDetectionListCfm && this.Status != 0; }
        }

        /// <summary>
        /// Id i starts at 19 + 4 * i. With NumberRx 3, index 2 reads bytes 27 to 30 and index 3
        /// throws ArgumentOutOfRangeException. The upper bound comes from the received count byte,
        /// not from the buffer length.
        /// </summary>
        public uint this[ int index ]
        {
            get
            {
                if ( index >= this.NumberRx )
                {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                else
                {
                    return this.GetInt32U( (int) FieldOffset.RxInternalId + ( index * 4 ) );
                }
            }
        }
    }
}
