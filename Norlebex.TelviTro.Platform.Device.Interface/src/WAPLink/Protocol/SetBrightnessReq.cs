using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// SetBrightnessReq message.
	/// </summary>
	public class SetBrightnessReq: Packet
	{
		private enum FieldOffset : short
		{
			Command     = PACKET_HEADER_SIZE + 0,
			BrightnessLvl     = PACKET_HEADER_SIZE + 1,
		}

		private enum FieldSize : short
		{
			Command     = 1,
			BrightnessLvl     = 1,
		}

		/// <summary>
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public SetBrightnessReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.DisplayControlProfile, dest)
		{
            Command = DisplayControl.DisplayControlSetBrightnessReq;
			// Two payload bytes: the command and the brightness level.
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
		/// Get and set BrightnessLvl field.
		/// </summary>
		public byte BrightnessLvl
		{
            get { return GetInt8U((uint)FieldOffset.BrightnessLvl); }
            // A single byte; its range is not checked here.
            set { SetInt8U((uint)FieldOffset.BrightnessLvl, (byte)value); }
        }
    }
}
