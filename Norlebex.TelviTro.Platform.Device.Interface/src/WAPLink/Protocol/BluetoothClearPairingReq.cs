using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// BluetoothClearPairingReq message.
	/// </summary>
	public class BluetoothClearPairingReq : Packet
	{
		private enum FieldOffset : short
		{
			Command = PACKET_HEADER_SIZE + 0,
		}

		private enum FieldSize : short
		{
			Command = 1,
		}

		/// <summary>
		/// Constructs default request.
		/// </summary>
        /// <param name="dev">the USB device we are communicating on</param>
		/// <param name="dest">the destination address of the hearing device</param>
        public BluetoothClearPairingReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Bluetooth, dest)
		{
            // The Bluetooth protocol type set in the base call must agree with this command for
            // the device to accept it.
            Command = BluetoothCommand.BluetoothClearPairingReq;
			// Only the command byte is sent.
			Header.Length = 1;
		}

		/// <summary>
		/// Get and set command field.
		/// </summary>
		public BluetoothCommand Command
		{
            get { return (BluetoothCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (byte)value); }
		}       
    }
}
