/*
 * Lists WACP relay command codes as odd requests with even confirmations from 0x01 to 0x0A.
 * Uppercase-WACP aliases share the same values, so either spelling converts to the same byte.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// WACP Relay Commands
	/// </summary>
	public enum WacpRelayCommand : byte
	{
		//Relay
		StartWacpReq = 0x01,
		StartWacpCfm = 0x02,
		StopWacpReq = 0x03,
		StopWacpCfm = 0x04,
		RelayWacpReq = 0x05,
		RelayWacpCfm = 0x06,
		RebootWacpSwitchReq = 0x07,
		RelayWacpSwitchCfm = 0x08,
		PollWacpReq = 0x09,
		PollWacpCfm = 0x0A,

		// Names used by the WACP relay packet classes
		StartWACPReq = StartWacpReq,
		StartWACPCfm = StartWacpCfm,
		StopWACPReq = StopWacpReq,
		StopWACPCfm = StopWacpCfm,
		RelayWACPReq = RelayWacpReq,
		RelayWACPCfm = RelayWacpCfm,
		/// <summary>
		/// RebootSwitchWACPCfm takes 0x08, the value of RelayWacpSwitchCfm, which follows
		/// RebootWacpSwitchReq (0x07).
		/// </summary>
		RebootSwitchWACPReq = RebootWacpSwitchReq,
		RebootSwitchWACPCfm = RelayWacpSwitchCfm,
		PollWACPReq = PollWacpReq,
		PollWACPCfm = PollWacpCfm
	}
}
