namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    /// <summary>
    /// Creates the stages of the DM read-data workflow.
    /// </summary>
    public interface IReadDataFromDmDeviceStageFactory : IStageFactory
    {
    }
}
