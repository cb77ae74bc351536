/*
 * Builds an Engineering-protocol request that carries a 32-bit frequency at offset 17, after the
 * command byte.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class SetFmFrequencyReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Frequency = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Frequency = 4,
        }

        /// <summary>
        /// Header length 5 is the command byte plus the 4-byte frequency. The frequency is left for
        /// the caller to set.
        /// </summary>
        public SetFmFrequencyReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Engineering, dest)
        {
            this.Command = EngineeringCommand.SetFmFrequencyReq;
            this.Header.Length = 5;
        }

        public EngineeringCommand Command
        {
            get
            { return (EngineeringCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        /// <summary>
        /// Stored as an unsigned 32-bit value through SetInt32U, with no unit conversion or range
        /// check.
        /// </summary>
        public uint Frequency
        {
            get
            { return this.GetInt32U( (int) FieldOffset.Frequency ); }

            set
            { this.SetInt32U( (int) FieldOffset.Frequency, value ); }
        }
    }
}
