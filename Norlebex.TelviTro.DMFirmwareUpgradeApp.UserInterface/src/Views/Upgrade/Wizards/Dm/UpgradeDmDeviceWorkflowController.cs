/*
 * Builds the DM upgrade wizard screen. Each CreateScreen call makes a new view bound to the given
 * wizard and sets it as the content of a fresh wizard dialog window. It then wraps that window in
 * a ModalWindowWorkflowScreen and returns it as IDisposable.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Dm
{
	public class UpgradeDmDeviceWorkflowController : IUpgradeDmDeviceWorkflowController
	{
		private readonly IDialogWindowService _dialogWindowService;

		public UpgradeDmDeviceWorkflowController(IDialogWindowService dialogWindowService)
		{
			_dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
		}

		public System.IDisposable CreateScreen(IUpgradeWizard wizard)
		{
			var upgradeDmDeviceWizardView = new UpgradeDmDeviceWizardView(wizard);
			var dialogWindow = _dialogWindowService.CreateWizardDialogWindow();
			dialogWindow.Content = upgradeDmDeviceWizardView;
			return new ModalWindowWorkflowScreen(dialogWindow);
		}
	}
}
