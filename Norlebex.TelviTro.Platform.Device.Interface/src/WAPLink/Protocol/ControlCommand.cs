/*
 * Lists control command codes. AccessoryInfo is confirmed with 0x03 rather than 0x02, so the pairs
 * keep no fixed offset.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Control Commands
	/// </summary>
	public enum ControlCommand : byte
	{
		//Control
		AccessoryInfoReq 		= 0x01,
		AccessoryInfoCfm 		= 0x03,
		CheckLanguageReq 		= 0x06,
		CheckLanguageCfm 		= 0x07
	}
}
