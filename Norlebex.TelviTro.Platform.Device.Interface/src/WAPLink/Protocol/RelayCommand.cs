/*
 * Lists relay command codes for sending, receiving, starting, listing and cancelling detection,
 * and returning RSSI values. Requests take the odd bytes 0x01 to 0x0B, and each confirmation is
 * its request plus one.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Relay Commands
	/// </summary>
	public enum RelayCommand : byte
	{
		//Relay
		RelaySendReq 			     = 0x01,
		RelaySendCfm 			     = 0x02,
		RelayReceiveReq 		     = 0x03,
		RelayReceiveCfm 		     = 0x04,
		RelayDetectionStartReq 		 = 0x05,
		RelayDetectionStartCfm       = 0x06,
		RelayDetectionListReq        = 0x07,
		RelayDetectionListCfm        = 0x08,
		RelayDetectionCancelReq      = 0x09,
		RelayDetectionCancelCfm      = 0x0A,
		RelayReturnRSSIValuesReq     = 0x0B,
		RelayReturnRSSIValuesCfm     = 0x0C,
	}
}
