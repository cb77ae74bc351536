/*
 * Lists upgrade strategies; each later name is an alias of an earlier value, e.g. ToLatestFirmware
 * equals Upgrade.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
	public enum UpgradeStrategy
	{
		Upgrade, 
		Downgrade,
		NoUpdatePossible,
		ToLatestFirmware = Upgrade,
		ToCompatibleFirmware = Downgrade,
		ProductFw = NoUpdatePossible
	}
}
