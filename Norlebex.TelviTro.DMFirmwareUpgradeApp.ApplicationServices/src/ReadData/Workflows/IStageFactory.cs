/*
 * Builds the read-data stage object for a given EngineStage value.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IStageFactory
    {
        IEngineStage CreateStage(EngineStage stage);
    }
}
