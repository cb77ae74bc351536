/*
 * Builds an outbound Bluetooth request. The constructor gets a zeroed report from Packet and sets
 * the BluetoothReq command. Callers then set CommandType and assign Message, which also records
 * the message length in Parameter.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class BluetoothReq : Packet
    {
        public BluetoothReq(HidDevice dev) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.BluetoothReq;
        }

        private enum FieldOffset : short
        {
            Command = 2,
            CommandType = 3,
            Parameter = 7,
            Message = 11,
        };

        private enum FieldSize : short
        {
            Command = 1,
            CommandType = 4,
            Parameter = 4,
        };

        public static uint HeaderLength
        {
            get
            {
                // Returns logical offset 11 without the +1 report-ID shift, unlike
                // BluetoothCfm.MessageOffset; 11 is the number of header bytes that follow the
                // report ID.
                return (uint)FieldOffset.Message;
            }
        }

        public DownloadCommand Command
        {
            get
            {
                return (DownloadCommand)GetInt8U((int)FieldOffset.Command);
            }

            set
            {
                SetInt8U((int)FieldOffset.Command, (byte)value);
            }
        }

        public BluetoothCommand CommandType
        {
            get
            {
                // Stored as a little-endian 32-bit value at logical offsets 3 to 6, which are
                // array indices 4 to 7.
                return (BluetoothCommand)GetInt32U((int)FieldOffset.CommandType);
            }

            set
            {
                SetInt32U((int)FieldOffset.CommandType, (uint)value);
            }
        }

        public uint Parameter
        {
            get
            {
                return GetInt32U((int)FieldOffset.Parameter);
            }

            set
            {
                SetInt32U((int)FieldOffset.Parameter, value);
            }
        }

        public byte[] Message
        {
            set
            {
                var offset = (int)FieldOffset.Message;
                var bytesLen = value.Length;

                // Copies byte by byte from logical offset 11, so a 5-byte message fills array
                // indices 12 to 16. A message longer than the report makes SetInt8U throw
                // IndexOutOfRangeException partway through, and a null array throws before any
                // byte is written.
                for (int i = 0; i < bytesLen; i++)
                {
                    SetInt8U(offset + i, value[i]);
                }

                // Written after the copy, so Parameter holds the copied length; for a 5-byte
                // message, bytes 05 00 00 00 go to array indices 8 to 11.
                Parameter = (uint)bytesLen;
            }
        }
    }
}
