/*
 * Failure stage that accepts only Cancel, which ends the workflow as canceled. CanContinue returns
 * false so Continue stays disabled, and any other action goes to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public class DisplayFailureStage : IEngineStage
	{
		public IEngineStageResult Process(IEngineContext context)
		{
			var userAction = context.WaitForUserAction();
			switch (userAction)
			{
				case UserAction.Cancel:
					return context.FinishWorkflow(ReadDataWorkflowResult.Canceled);
			}

			return context.ThrowInvalidUserAction(userAction);
		}

		public bool CanContinue(IEngineContext context)
		{
			return false;
		}
	}
}
