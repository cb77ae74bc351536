/*
 * Starting stage of the wizard. Continue moves to Detect, Cancel ends the workflow as canceled,
 * and any other action goes to ThrowInvalidUserAction. Continue is always enabled here.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public class PrepareStage : IEngineStage
	{
		public IEngineStageResult Process(IEngineContext context)
		{
			var userAction = context.WaitForUserAction();
			switch (userAction)
			{
				case UserAction.Cancel:
					return context.FinishWorkflow(ReadDataWorkflowResult.Canceled);
				case UserAction.Continue:
					return context.MoveToStage(EngineStage.Detect);
			}

			return context.ThrowInvalidUserAction(userAction);
		}

		public bool CanContinue(IEngineContext context)
		{
			return true;
		}
	}
}
