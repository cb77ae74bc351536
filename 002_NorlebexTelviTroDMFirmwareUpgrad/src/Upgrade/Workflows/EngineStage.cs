namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    /// <summary>
    /// Stages of the firmware upgrade wizard.
    /// </summary>
    public enum EngineStage
    {
        Prepare,
        Detect,
        SelectFirmware,
        InstallFirmware,
        Finish,
        DisplayFailure
    }
}
