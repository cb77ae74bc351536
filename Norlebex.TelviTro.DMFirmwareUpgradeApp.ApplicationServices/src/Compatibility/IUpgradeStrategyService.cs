/*
 * Declares what a service does for one device: whether it can handle the device, whether a
 * strategy fits it, which firmware a strategy targets, and running the update while reporting
 * progress through a callback.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using static Norlebex.TelviTro.Platform.Globals.Globals;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility
{
	public interface IUpgradeStrategyService
	{
		void UpdateDevice(UpgradeStrategy upgradeStrategy, IDevice device, InstallFirmwareProgressCallback callback);
		Firmware GetTargetFirmware(UpgradeStrategy strategy, IDevice device);
		bool IsCompatible(UpgradeStrategy strategy, IDevice device);
		bool CanHandle(IDevice device);
	}
}
