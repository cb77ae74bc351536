using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// WriteImageReq message.
	/// </summary>
	public class WriteImageReq: Packet
	{
		private enum FieldOffset : short
		{
			Command     = PACKET_HEADER_SIZE + 0,
			ImageId      = PACKET_HEADER_SIZE + 1,
		}

		private enum FieldSize : short
		{
			Command     = 1,
			ImageId      = 1,
		}

		/// <summary>
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public WriteImageReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.DisplayControlProfile, dest)
		{
            Command = DisplayControl.DisplayControlWriteImageReq;
			// Two payload bytes: the command and the image ID.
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
		/// Get and set image Id field.
		/// </summary>
        public byte ImageId
		{
            get { return GetInt8U((uint)FieldOffset.ImageId); }
            set { SetInt8U((uint)FieldOffset.ImageId, (byte)value); }
        }
    }
}
