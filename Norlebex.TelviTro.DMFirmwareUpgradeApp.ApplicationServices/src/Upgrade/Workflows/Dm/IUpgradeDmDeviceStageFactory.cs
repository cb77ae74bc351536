namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm
{
    /// <summary>
    /// Creates the stages of the DM upgrade workflow.
    /// </summary>
    public interface IUpgradeDmDeviceStageFactory : IStageFactory
    {
    }
}
