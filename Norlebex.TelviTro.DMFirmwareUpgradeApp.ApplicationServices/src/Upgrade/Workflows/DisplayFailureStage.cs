using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    /// <summary>
    /// Shows a failure to the user. Cancel is the only valid action here, and it ends the workflow
    /// as cancelled.
    /// </summary>
    public class DisplayFailureStage : IEngineStage
    {
        public IEngineStageResult Process(IEngineContext context)
        {
            var userAction = context.WaitForUserAction();

            if (userAction == UserAction.Cancel)
            {
                return context.FinishWorkflow(WorkflowResult.Cancelled);
            }

            return context.ThrowInvalidUserAction(userAction);
        }
    }
}
