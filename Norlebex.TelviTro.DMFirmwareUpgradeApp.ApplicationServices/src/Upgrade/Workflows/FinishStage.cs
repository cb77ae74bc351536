/*
 * Final upgrade stage: Continue ends the workflow as succeeded, and any other user action, Cancel
 * included, is handed to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class FinishStage : IEngineStage
    {
        public IEngineStageResult Process(IEngineContext context)
        {
            var userAction = context.WaitForUserAction();

            if (userAction == UserAction.Continue)
            {
                return context.FinishWorkflow(WorkflowResult.Succeeded);
            }

            return context.ThrowInvalidUserAction(userAction);
        }
    }
}
