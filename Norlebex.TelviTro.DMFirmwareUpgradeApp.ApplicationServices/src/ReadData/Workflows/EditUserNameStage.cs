/*
 * Base stage for editing the client names, with CanContinue left to each variant.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public abstract class EditUserNameStage : IEngineStage
	{
		public abstract bool CanContinue(IEngineContext context);

		public IEngineStageResult Process(IEngineContext context)
		{
			// The names are copied before waiting because they can change through the public
			// DeviceData setters while this stage waits. Cancel writes the copies back and returns
			// to DisplayData, while Continue keeps the edits and moves on to writing them.
			var clientName = context.ClientName;
			var clientFirstName = context.ClientFirstName;
			var userAction = context.WaitForUserAction();
			switch (userAction)
			{
				case UserAction.Cancel:
					context.UpdateClientName(clientName, clientFirstName);
					return context.MoveToStage(EngineStage.DisplayData);
				case UserAction.Continue:
					return context.MoveToStage(EngineStage.EditUserNameProgress);
			}

			return context.ThrowInvalidUserAction(userAction);
		}
	}
}
