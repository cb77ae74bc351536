/*
 * Tracks one device's upgrade status: its state, a progress value, a message text and the new
 * firmware version.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface IUpgradeInfo
    {
        DeviceUpgradeState DeviceUpgradeState { get; set; }
        double Progress { get; set; }
        string Message { get; set; }
        FirmwareVersion NewFirmwareVersion { get; set; }
    }
}
