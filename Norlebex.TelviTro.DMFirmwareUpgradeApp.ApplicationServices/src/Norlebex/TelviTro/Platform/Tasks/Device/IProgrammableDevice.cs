/*
 * Bundles a device with its upgrade info and device data, all settable, so workflows can carry
 * them together.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
	public interface IProgrammableDevice
	{
        IDevice Device { get; set; }
        IUpgradeInfo UpgradeInfo { get; set; }
        DeviceData DeviceData { get; set; }
	}
}
