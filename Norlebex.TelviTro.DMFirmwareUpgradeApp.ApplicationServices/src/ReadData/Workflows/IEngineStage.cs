/*
 * A read-data stage receives the context on each call; CanContinue returns a bool and Process
 * returns a stage result.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IEngineStage
    {
        IEngineStageResult Process(IEngineContext context);
        bool CanContinue(IEngineContext context);
    }
}
