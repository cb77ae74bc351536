/*
 * Lists file-system command codes for reading and erasing usage time and monitoring data, as odd
 * requests followed by even confirmations.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// FileSystem Commands
	/// </summary>
	public enum FileSystemCommand : byte
	{
		//FileSystem
		ReadUsageTimeReq   = 0x01,
		ReadUsageTimeCfm   = 0x02,
		ReadMonitoringReq  = 0x03,
		ReadMonitoringCfm  = 0x04,
		EraseUsageTimeReq  = 0x05,
		EraseUsageTimeCfm  = 0x06,
		EraseMonitoringReq = 0x07,
		EraseMonitoringCfm = 0x08,
	}
}
