/*
 * Common base for workflow stages: Initialize must be given the engine context before Process,
 * which each stage implements, is called.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    public abstract class StageBase : IEngineStage
    {
        protected IEngineContext Context;

        public void Initialize(IEngineContext context)
        {
            Context = context;
        }

        public abstract IEngineStageResult Process();
    }
}
