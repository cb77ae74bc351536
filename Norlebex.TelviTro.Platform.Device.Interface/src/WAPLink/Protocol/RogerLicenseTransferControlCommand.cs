/*
 * Lists licence transfer command codes for transfer, transfer polling, licence count, removal,
 * sync and sync polling. Each is an odd request byte followed by its confirmation one higher.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Roger License Transfer Commands
	/// </summary>
	public enum RogerLicenseTransferControlCommand : byte
	{
	  TransferLicenseReq = 0x01,
	  TransferLicenseCfm = 0x02,
	  TransferLicensePollingReq = 0x03,
	  TransferLicensePollingCfm = 0x04,
	  GetActualNbOfLicensesReq = 0x05,
	  GetActualNbOfLicensesCfm = 0x06,
	  RemoveLicenseReq = 0x07,
	  RemoveLicenseCfm = 0x08,
	  LicenseSyncReq = 0x09,
	  LicenseSyncCfm = 0x0A,
	  LicenseSyncPollReq = 0x0B,
	  LicenseSyncPollCfm = 0x0C,
	}
}
