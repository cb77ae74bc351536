/*
 * Shows the failure state and blocks until the user acts; Continue closes the workflow with a
 * Cancel result, and any other action is handed to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    public class FailureStage : StageBase
    {
        public override IEngineStageResult Process()
        {
            var userAction = Context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Continue:
                    return Context.FinishWorkflow(WorkflowResult.Cancel);
                default:
                    return Context.ThrowInvalidUserAction(userAction);
            }
        }
    }
}
