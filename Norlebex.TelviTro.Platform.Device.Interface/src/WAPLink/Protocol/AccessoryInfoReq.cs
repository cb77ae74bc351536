/*
 * Builds a Control request for accessory information, addressed to dest on the given HID device,
 * whose payload is the command byte alone.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class AccessoryInfoReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = PACKET_HEADER_SIZE + 0,
        }

        private enum FieldSize : short
        {
            Command = 1,
        }

        public AccessoryInfoReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Control, dest)
        {
            Command = ControlCommand.AccessoryInfoReq;
			// A length of 1 covers only the command byte at offset 0 of the payload.
			Header.Length = 1;
        }

        public ControlCommand Command
        {
            get { return (ControlCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }
    }
}
