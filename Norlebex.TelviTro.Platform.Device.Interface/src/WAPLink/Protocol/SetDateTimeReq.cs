/*
 * Builds a Command-protocol request that sets the device clock from five one-byte fields (day,
 * month, year, hour and minute) at offsets 17 to 21, after the command.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class SetDateTimeReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Day = 17,
            Month = 18,
            Year = 19,
            Hour = 20,
            Minute = 21,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Day = 1,
            Month = 1,
            Year = 1,
            Hour = 1,
            Minute = 1,
        }

        /// <summary>
        /// Header length 6 counts the command and the five date-time bytes. The constructor leaves
        /// all five unset, so the caller fills each property.
        /// </summary>
        public SetDateTimeReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Command, dest)
        {
            this.Command = CommandCommand.SetDateTimeReq;
            this.Header.Length = 6;
        }

        public CommandCommand Command
        {
            get
            { return (CommandCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte Day
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Day ); }

            set
            { this.SetInt8U( (int) FieldOffset.Day, value ); }
        }

        public byte Month
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Month ); }

            set
            { this.SetInt8U( (int) FieldOffset.Month, value ); }
        }

        /// <summary>
        /// Year is one byte like the other fields, so it holds only 0 to 255. No field here is
        /// range-checked.
        /// </summary>
        public byte Year
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Year ); }

            set
            { this.SetInt8U( (int) FieldOffset.Year, value ); }
        }

        public byte Hour
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Hour ); }

            set
            { this.SetInt8U( (int) FieldOffset.Hour, value ); }
        }

        public byte Minute
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Minute ); }

            set
            { this.SetInt8U( (int) FieldOffset.Minute, value ); }
        }
    }
}
