/*
 * Lists general device command codes in pairs. Each request sits on an odd byte and its
 * confirmation on the next even byte, from Ping (0x01/0x02) through SetShipMode (0x0F/0x10).
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Command Commands
	/// </summary>
	public enum CommandCommand : byte
	{
		//Command
		PingReq			           = 0x01,
		PingCfm			         = 0x02,
		RebootReq 		       = 0x03,
		RebootCfm 		       = 0x04,
		RebootInModeReq        = 0x05,
		RebootInModeCfm        = 0x06,
		SetDateTimeReq 	       = 0x07,
		SetDateTimeCfm 	       = 0x08,
		StopSynchroReq         = 0x09,
		StopSynchroCfm         = 0x0A,
		NewNetReq              = 0x0B,
		NewNetCfm              = 0x0C,
		ClearNetworkDataReq    = 0x0D,
		ClearNetworkDataCfm    = 0x0E,
		SetShipModeReq         = 0x0F,
		SetShipModeCfm         = 0x10,
	}
}
