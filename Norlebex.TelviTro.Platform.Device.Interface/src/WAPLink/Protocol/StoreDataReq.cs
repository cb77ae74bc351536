/*
 * Builds a Configuration-protocol store request from a 2-byte type at 17, a length byte at 19 and
 * a value from 20. Setting Item writes Type and then Value. Value writes the bytes and sets
 * Length, and Length keeps Header.Length at 4 plus the value size.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using Types.Configuration;
    using HID;

    public class StoreDataReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Type = 17,
            Length = 19,
            Value = 20,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Type = 2,
            Length = 1,
            Value = 1,
        }

        public StoreDataReq( HidDevice dev, uint dest )
            : base(dev, ProtocolType.Configuration, dest)
        {
            this.Command = ConfigurationCommand.StoreDataReq;
            this.Header.Length = 4;
        }

        public ConfigurationCommand Command
        {
            get
            { return (ConfigurationCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public ushort Type
        {
            get
            { return this.GetInt16U( (int) FieldOffset.Type ); }

            set
            { this.SetInt16U( (int) FieldOffset.Type, value ); }
        }

        public byte Length
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Length ); }

            set
            {
                this.SetInt8U( (int) FieldOffset.Length, value );
                // The header length is the command, type and length bytes (4) plus the value, so
                // Length 3 gives 7.
                this.Header.Length = (ushort) ( 4 + value );
            }
        }

        public byte[] Value
        {
            set
            {
                // The bytes are written before Length is updated. The byte cast keeps only the low
                // 8 bits, so a 300-byte value records Length 44.
                this.SetBytes( (int) FieldOffset.Value, value );
                this.Length = (byte) value.Length;
            }
        }

        public ConfigItem Item
        {
            set
            {
                this.Type = value.Index;
                this.Value = value.Data;
            }
        }
    }
}
