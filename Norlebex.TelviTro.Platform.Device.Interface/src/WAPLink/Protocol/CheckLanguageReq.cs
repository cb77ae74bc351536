/*
 * Builds a Control request carrying the command byte and a 3-byte language code, to be sent to
 * dest.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class CheckLanguageReq : Packet
    {
        private enum FieldOffset : short
        {
            Command            = PACKET_HEADER_SIZE + 0,
            IsoLanguageCode    = PACKET_HEADER_SIZE + 1,
        }

        private enum FieldSize : short
        {
            Command            = 1,
            IsoLanguageCode    = 3,
        }

        public CheckLanguageReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Control, dest)
        {
            Command = ControlCommand.CheckLanguageReq;
            // Length 4 is the command byte plus the 3 code bytes.
            Header.Length = 4;
        }

        public ControlCommand Command
        {
            get { return (ControlCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }

        /// <summary>
        /// The getter returns a newly allocated 3-byte copy, so changing the returned array leaves
        /// the packet unchanged. The setter hands the caller's array to SetBytes as given.
        /// </summary>
        public byte[] IsoLanguageCode
        {
            get 
            {
                byte[] field = new byte[(int)FieldSize.IsoLanguageCode];
                GetBytes((uint)FieldOffset.IsoLanguageCode, field); 
                return field;
            }
            set { SetBytes((uint)FieldOffset.IsoLanguageCode, value); }
        }
    }
}
