/*
 * An upgrade stage receives the shared context on each Process call.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public interface IEngineStage
    {
        IEngineStageResult Process(IEngineContext context);
    }
}
