/*
 * Builds the Relay-protocol request that starts relay detection, carrying only its command byte.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RelayDetectionStartReq : Packet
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
        /// dest and ProtocolType.Relay go to the base constructor, and header length 1 counts just
        /// the command byte at offset 16.
        /// </summary>
        public RelayDetectionStartReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Relay, dest)
        {
            this.Command = RelayCommand.RelayDetectionStartReq;

            this.Header.Length = 1;
        }

        public RelayCommand Command
        {
            get
            { return (RelayCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }
    }
}
