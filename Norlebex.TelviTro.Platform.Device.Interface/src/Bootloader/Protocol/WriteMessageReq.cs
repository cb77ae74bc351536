/*
 * Builds a WriteMessageReq request. It writes the command byte and a 32-bit line number at logical
 * offsets 3 to 6, then copies the message as ASCII bytes from logical offset 11.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class WriteMessageReq : Packet
    {
        public WriteMessageReq(HidDevice dev, uint line, string msg) : base(dev, ProtocolType.Download)
        {
            Command = DownloadCommand.WriteMessageReq;
            // Writes the line number through SetInt32U directly, since no Line property exists.
            SetInt32U((int)FieldOffset.Line, line);
            // Encoding.ASCII turns non-ASCII characters into '?', and a null msg throws
            // ArgumentNullException.
            byte[] msgArray = Encoding.ASCII.GetBytes(msg);
            // Adds 1 by hand to match the report-ID shift the accessors apply; a message too long
            // for the report makes Array.Copy throw ArgumentException.
            Array.Copy(msgArray, 0, GetReportData(), (int)FieldOffset.Payload + 1, msgArray.Length);
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Line = 3,
            Dummy = 7,
            Payload = 11
        };

        private enum FieldSize : short
        {
            Command = 1,
            Line = 4,
            Dummy = 4
        };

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
    }
}
