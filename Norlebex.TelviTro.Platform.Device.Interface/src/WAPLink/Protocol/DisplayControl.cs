/*
 * Lists display control command codes for writing images, modifying sections, clearing everything,
 * setting brightness and selecting a beam. Each request is odd and its confirmation is the next
 * even value, up to 0x0A.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Display Commands
	/// </summary>
	public enum DisplayControl : byte
	{
		DisplayControlWriteImageReq  = 0x01,
		DisplayControlWriteImageCfm  = 0x02,
		DisplayControlModifySectionReq = 0x03,
		DisplayControlModifySectionCfm = 0x04,
		DisplayControlClearAllReq    = 0x05,
		DisplayControlClearAllCfm    = 0x06,
		DisplayControlSetBrightnessReq = 0x07,
		DisplayControlSetBrightnessCfm = 0x08,
		DisplayControlSelectBeamReq    = 0x09,
		DisplayControlSelectBeamCfm    = 0x0A,
	}
}
