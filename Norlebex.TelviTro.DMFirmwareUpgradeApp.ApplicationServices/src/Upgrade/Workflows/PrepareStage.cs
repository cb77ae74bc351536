using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    /// <summary>
    /// The first screen, where Cancel ends the workflow and Continue moves on to device
    /// detection.
    /// </summary>
    public class PrepareStage : IEngineStage
    {
        public IEngineStageResult Process(IEngineContext context)
        {
            var userAction = context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Cancel:
                    return context.FinishWorkflow(WorkflowResult.Cancelled);
                case UserAction.Continue:
                    return context.MoveToStage(EngineStage.DetectDevice);
            }

            return context.ThrowInvalidUserAction(userAction);
        }
    }
}
