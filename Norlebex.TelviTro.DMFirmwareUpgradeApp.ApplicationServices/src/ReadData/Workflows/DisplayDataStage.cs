/*
 * Stage that shows the read data and waits for the user. EditUser moves to name editing, Continue
 * finishes the workflow successfully with the context's device data, and Cancel finishes it as
 * canceled. Any other action goes to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public class DisplayDataStage : IEngineStage
	{
		public IEngineStageResult Process(IEngineContext context)
		{
			var userAction = context.WaitForUserAction();
			switch (userAction)
			{
				case UserAction.EditUser:
					return context.MoveToStage(EngineStage.EditUserName);
				case UserAction.Continue:
					return context.FinishWorkflow(ReadDataWorkflowResult.Successful(context.DeviceData));
				case UserAction.Cancel:
					return context.FinishWorkflow(ReadDataWorkflowResult.Canceled);
			}

			return context.ThrowInvalidUserAction(userAction);
		}

		public bool CanContinue(IEngineContext context)
		{
			return true;
		}
	}
}
