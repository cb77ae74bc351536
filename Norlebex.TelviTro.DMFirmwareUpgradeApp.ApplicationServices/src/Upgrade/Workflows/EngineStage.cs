/*
 * Names the upgrade wizard engine stages, from preparing and detecting the device to choosing and
 * installing firmware, then finish or failure.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public enum EngineStage
    {
        Prepare,
        DetectDevice,
        SelectFirmware,
        InstallFirmware,
        Finish,
        DisplayFailure
    }
}
