/*
 * Reads one user action from the workflow context and turns it into this stage's result, either
 * ending the workflow or naming the next stage.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    /// <summary>
    /// Cancel ends the workflow as cancelled; Continue moves on to device connection.
    /// </summary>
    public class RogerStage : StageBase
    {
        public override IEngineStageResult Process()
        {
            var userAction = Context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Cancel:
                    return Context.FinishWorkflow(WorkflowResult.Cancel);
                case UserAction.Continue:
                    return Context.MoveToStage(EngineStage.Connection);
                default:
                    // Any action besides Cancel and Continue goes to ThrowInvalidUserAction, and
                    // whatever it returns becomes this stage's result.
                    return Context.ThrowInvalidUserAction(userAction);
            }
        }
    }
}
