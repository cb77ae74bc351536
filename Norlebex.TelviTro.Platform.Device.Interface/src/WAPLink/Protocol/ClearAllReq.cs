using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// ClearAllReq message.
	/// </summary>
	public class ClearAllReq : Packet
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
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public ClearAllReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.DisplayControlProfile, dest)
		{
            // A display-profile request with no parameters beyond the command.
            Command = DisplayControl.DisplayControlClearAllReq;
			// One payload byte: the command.
			Header.Length = 1;
		}

		/// <summary>
		/// Get and set command field.
		/// </summary>
		public DisplayControl Command
		{
            get { return (DisplayControl)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (byte)value); }
		}       
    }
}
