/*
 * Builds the upgrade stage object for a given EngineStage value.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public interface IStageFactory
    {
        IEngineStage CreateStage(EngineStage stage);
    }
}
