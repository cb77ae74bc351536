/*
 * Lists WFU relay command codes as odd-request, even-confirm pairs from 0x01 to 0x08. It also
 * defines a status byte where 0 is failure, 1 is success and 3 is pending.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// WFU Relay Commands
	/// </summary>
	public enum WfuRelayCommand : byte
	{
		//Relay
		StartWfuReq = 0x01,
		StartWfuCfm = 0x02,
		StopWfuReq = 0x03,
		StopWfuCfm = 0x04,
		RelayWfuReq = 0x05,
		RelayWfuCfm = 0x06,
	  StartRemoteWfuReq = 0x07,
	  StartRemoteWfuCfm = 0x08
	}

  public enum WfuRelayCommandStatus : byte 
  {
    failure = 0,
    success = 1,
    pending = 3
  }
}
