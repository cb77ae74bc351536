/*
 * Pairs a device with its upgrade status and device data. The constructor supplies an UpgradeInfo
 * so the engine's checks on UpgradeInfo.DeviceUpgradeState have an object to read.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class ProgrammableDevice : IProgrammableDevice
    {
        public ProgrammableDevice()
        {
            UpgradeInfo = new UpgradeInfo();
        }

        public IDevice Device { get; set; }
        public IUpgradeInfo UpgradeInfo { get; set; }
        public DeviceData DeviceData { get; set; }
    }
}
