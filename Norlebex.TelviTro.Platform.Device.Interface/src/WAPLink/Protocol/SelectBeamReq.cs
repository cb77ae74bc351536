using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// SelectBeamReq message.
	/// </summary>
	public class SelectBeamReq: Packet
	{
		private enum FieldOffset : short
		{
			Command     = PACKET_HEADER_SIZE + 0,
            BeamId      = PACKET_HEADER_SIZE + 1,
		}

		private enum FieldSize : short
		{
			Command     = 1,
            BeamId      = 1,
		}

		/// <summary>
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public SelectBeamReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.DisplayControlProfile, dest)
		{
            Command = DisplayControl.DisplayControlSelectBeamReq;
			// Two payload bytes: the command and the beam ID.
			Header.Length = 2;
		}

		/// <summary>
		/// Get and set command field.
		/// </summary>
		public DisplayControl Command
		{
            get { return (DisplayControl)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (byte)value); }
		}

		/// <summary>
		/// Get and set beam Id field.
		/// </summary>
        public ushort BeamId
		{
            get { return GetInt8U((uint)FieldOffset.BeamId); }
            // The narrowing cast keeps only the low byte; for example 300 is stored as 44.
            set { SetInt8U((uint)FieldOffset.BeamId, (byte)value); }
        }
    }
}
