/*
 * Process takes no argument here; the stage receives its context only through Initialize.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface IEngineStage
    {
        IEngineStageResult Process();
        void Initialize(IEngineContext context);
    }
}
