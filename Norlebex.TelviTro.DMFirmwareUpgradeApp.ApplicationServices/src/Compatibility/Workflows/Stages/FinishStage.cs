/*
 * Final stage that blocks until the user acts: Back returns to Programming, which rebuilds its
 * list from devices still marked Updatable; Cancel ends the workflow as cancelled; any other
 * action goes to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    public class FinishStage : StageBase
    {
        public override IEngineStageResult Process()
        {
            var userAction = Context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Back:
                    return Context.MoveToStage(EngineStage.Programming);
                case UserAction.Cancel:
                    return Context.FinishWorkflow(WorkflowResult.Cancel);
                default:
                    return Context.ThrowInvalidUserAction(userAction);
            }
        }
    }
}
