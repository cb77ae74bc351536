/*
 * Builds the USB upgrade wizard screen. Each CreateScreen call makes a new view bound to the given
 * wizard and sets it as the content of a fresh wizard dialog window from the dialog service. It
 * then wraps that window in a ModalWindowWorkflowScreen and returns it as IDisposable.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Usb
{
	public class UpgradeUsbDeviceWorkflowController : IUpgradeUsbDeviceWorkflowController
	{
		private readonly IDialogWindowService _dialogWindowService;

		public UpgradeUsbDeviceWorkflowController(IDialogWindowService dialogWindowService)
		{
			_dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
		}

		public System.IDisposable CreateScreen(IUpgradeWizard wizard)
		{
			var upgradeUsbDeviceWizardView = new UpgradeUsbDeviceWizardView(wizard);
			var dialogWindow = _dialogWindowService.CreateWizardDialogWindow();
			dialogWindow.Content = upgradeUsbDeviceWizardView;
			return new ModalWindowWorkflowScreen(dialogWindow);
		}
	}
}
