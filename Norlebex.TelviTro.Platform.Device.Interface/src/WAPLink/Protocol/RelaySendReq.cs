/*
 * Builds a Relay-protocol send request: command at 16, send length at 17, expected reply length at
 * 18 and 16-bit payload words from 19. Writing Data sets SendLength. SendLength in turn keeps
 * Header.Length at 3 plus the payload byte count.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RelaySendReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            SendLength = 17,
            ReceiveLength = 18,
            Data = 19,
        }

        private enum FieldSize : short
        {
            Command = 1,
            SendLength = 1,
            ReceiveLength = 1,
            Data = 0,
        }

        public RelaySendReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Relay, dest)
        {
            this.Command = RelayCommand.RelaySendReq;
            this.Header.Length = 3;
        }

        public RelayCommand Command
        {
            get
            { return (RelayCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte SendLength
        {
            get
            { return this.GetInt8U( (int) FieldOffset.SendLength ); }

            // The header length is the three fixed bytes plus the payload: SendLength 6 gives 9.
            set
            {
                this.SetInt8U( (int) FieldOffset.SendLength, value );
                this.Header.Length = (ushort) ( 3 + value );
            }
        }

        public byte ReceiveLength
        {
            get
            { return this.GetInt8U( (int) FieldOffset.ReceiveLength ); }

            set
            { this.SetInt8U( (int) FieldOffset.ReceiveLength, value ); }
        }

        public ushort[] Data
        {
            // Words go to offsets 19, 21, 23 and so on, and SendLength becomes twice the word
            // count, so 3 words give 6 bytes and a header length of 9. The byte cast keeps only
            // the low 8 bits, so 128 words give SendLength 0.
            set
            {
                int currField = (int) FieldOffset.Data;
                int count = value.Length;
                for ( int i = 0; i < count; i++ )
                {
                    this.SetInt16U( currField, value[i] );
                    currField += 2;
                }

                this.SendLength = (byte) ( count << 1 );
            }
        }
    }
}
