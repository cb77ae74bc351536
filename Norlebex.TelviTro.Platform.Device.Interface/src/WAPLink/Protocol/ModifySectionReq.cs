using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// ModifySectionReq message.
	/// </summary>
	public class ModifySectionReq: Packet
	{
		/// <summary>
		/// Section and action follow the command, one byte each.
		/// </summary>
		private enum FieldOffset : short
		{   
			Command     = PACKET_HEADER_SIZE + 0,
			SectionId   = PACKET_HEADER_SIZE + 1,
            Action      = PACKET_HEADER_SIZE + 2,
		}

		private enum FieldSize : short
		{
			Command     = 1,
            SectionId   = 1,
			Action      = 1,
		}

		/// <summary>
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public ModifySectionReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.DisplayControlProfile, dest)
		{
            Command = DisplayControl.DisplayControlModifySectionReq;
			// Three payload bytes: command, section ID and action.
			Header.Length = 3;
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
		/// Get and set section id field.
		/// </summary>
		public byte SectionId
		{
            get { return GetInt8U((uint)FieldOffset.SectionId); }
            // The cast is redundant because the value is already a byte.
            set { SetInt8U((uint)FieldOffset.SectionId, (byte)value); }
		}

		/// <summary>
		/// Get and set action field.
		/// </summary>
		public byte Action
		{
            get { return GetInt8U((uint)FieldOffset.Action); }
            set { SetInt8U((uint)FieldOffset.Action, value); }
		}
    }
}
