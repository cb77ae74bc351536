namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    /// <summary>
    /// Reads the data of a DM device reached through a relay.
    /// </summary>
    public interface IReadDataFromDmDeviceWorkflow : IReadDataWorkflow
    {
    }
}
