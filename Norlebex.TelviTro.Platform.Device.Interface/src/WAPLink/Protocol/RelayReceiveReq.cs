/*
 * Builds a Relay-protocol request for received data, carrying the command and a one-byte requested
 * length.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RelayReceiveReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            /// <summary>
            /// The length field sits at offset 17, right after the command byte,
            /// so it is adjacent to the command.
            /// </summary>
            ReceiveLength = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            ReceiveLength = 1,
        }

        /// <summary>
        /// Header length 2 counts the command and ReceiveLength bytes. The constructor does not set
        /// ReceiveLength, so the caller must assign it.
        /// </summary>
        public RelayReceiveReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Relay, dest)
        {
            this.Command = RelayCommand.RelayReceiveReq;
            this.Header.Length = 2;
        }

        public RelayCommand Command
        {
            get
            { return (RelayCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        /// <summary>
        /// The requested length is one byte, so it ranges from 0 to 255.
        /// </summary>
        public byte ReceiveLength
        {
            get
            { return this.GetInt8U( (int) FieldOffset.ReceiveLength ); }

            set
            { this.SetInt8U( (int) FieldOffset.ReceiveLength, value ); }
        }
    }
}
