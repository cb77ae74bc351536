/*
 * Lets the user confirm the upgrade strategy before programming. When UseRoger is not set and the
 * connection info does not allow choosing a strategy, ProductFw is preselected. Continue moves to
 * Programming, Back cancels the workflow, and any other action goes to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    public class SelectionStage : StageBase
    {
        public override IEngineStageResult Process()
        {
            if (!Context.UseRoger && !Context.ConnectionInfo.CanUserSelectStrategy)
            {
                Context.ConnectionInfo.SelectedUpgradeStrategy = UpgradeStrategy.ProductFw;
            }

            var userAction = Context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Back:
                    return Context.FinishWorkflow(WorkflowResult.Cancel);
                case UserAction.Continue:
                    return Context.MoveToStage(EngineStage.Programming);
                default:
                    return Context.ThrowInvalidUserAction(userAction);
            }
        }
    }
}
