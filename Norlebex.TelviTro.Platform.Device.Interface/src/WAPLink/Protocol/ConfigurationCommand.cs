/*
 * Lists configuration command codes. Store and read use 0x01 to 0x04, then commit jumps to
 * 0x0B/0x0C, and 0x05 to 0x0A have no member.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Configuration Commands
	/// </summary>
	public enum ConfigurationCommand : byte
	{
		//Configuration
		StoreDataReq			= 0x01,
		StoreDataCfm			= 0x02,
		ReadDataReq				= 0x03,
		ReadDataCfm				= 0x04,
		CommitDataReq		    = 0x0B, 
		CommitDataCfm			= 0x0C
	}
}
