using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Request message to clear network data on device.
    /// </summary>
    public class ClearNetworkDataReq : Packet
    {
        private enum FieldOffset : short
        {
            Command     = PACKET_HEADER_SIZE + 0,
        }

        private enum FieldSize : short
        {
            Command     = 1,
        }

        /// <summary>
        /// Constructs default command request.
        /// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
        /// <param name="dest">the destination address of the hearing device</param>
        public ClearNetworkDataReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Command, dest)
        {
            // A Command-protocol request whose only payload is the command byte.
            Command = CommandCommand.ClearNetworkDataReq;
			// The payload length is one byte; set it after the header exists.
			Header.Length = 1;
        }

        /// <summary>
        /// Get and set command field.
        /// </summary>
        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }
    }
}
