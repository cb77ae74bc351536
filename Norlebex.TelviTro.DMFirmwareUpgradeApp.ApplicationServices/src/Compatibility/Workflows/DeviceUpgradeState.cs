/*
 * Lists per-device upgrade states. The later names are aliases, so Incompatible equals
 * NotCompatible, and Updatable and Detected both equal Waiting.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
	public enum DeviceUpgradeState
	{
		NotCompatible,
		Upgraded,
		Running,
		Waiting,
		Uptodate,
		Ignored,
		Incompatible = NotCompatible,
		Updated = Upgraded,
		Updating = Running,
		Updatable = Waiting,
		Detected = Waiting,
		UnNecessaryUpgrade = Uptodate
	}
}
