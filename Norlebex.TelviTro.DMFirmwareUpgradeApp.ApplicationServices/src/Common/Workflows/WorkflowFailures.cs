/*
 * Two workflow failure values; with no explicit numbers, MultipleDevicesDetected is 0.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows
{
    public enum WorkflowFailures
    {
        MultipleDevicesDetected,
        BatteryTooLowForFirmwareInstallation
    }
}
