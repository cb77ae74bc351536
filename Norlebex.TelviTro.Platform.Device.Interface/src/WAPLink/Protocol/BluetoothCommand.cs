/*
 * Lists Bluetooth command codes in pairs, where each odd value is a request and the next even
 * value is its confirmation.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Bluetooth Commands
	/// </summary>
	public enum BluetoothCommand : byte
	{
		//bluetooth
		BluetoothEnableReq				= 0x01,
		BluetoothEnableCfm				= 0x02,
		BluetoothClearPairingReq		= 0x03,
		BluetoothClearPairingCfm		= 0x04,
		BluetoothGetVersionReq			= 0x05,
		BluetoothGetVersionCfm			= 0x06,
	}
}
