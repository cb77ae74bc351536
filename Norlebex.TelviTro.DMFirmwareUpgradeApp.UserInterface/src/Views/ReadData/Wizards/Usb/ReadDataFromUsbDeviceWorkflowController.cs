/*
 * Builds the USB read-data wizard screen. Each CreateScreen call makes a new view bound to the
 * given wizard and places it in a fresh wizard dialog window from the dialog service. It then
 * wraps that window in a ModalWindowWorkflowScreen and returns it to the caller as IDisposable.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Usb
{
	public class ReadDataFromUsbDeviceWorkflowController : IReadDataFromUsbDeviceWorkflowController
	{
		private readonly IDialogWindowService _dialogWindowService;

		public ReadDataFromUsbDeviceWorkflowController(IDialogWindowService dialogWindowService)
		{
			_dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
		}

		public System.IDisposable CreateScreen(IReadDataWizard wizard)
		{
			var readDataFromUsbDeviceWizardView = new ReadDataFromUsbDeviceWizardView(wizard);
			var dialogWindow = _dialogWindowService.CreateWizardDialogWindow();
			dialogWindow.Content = readDataFromUsbDeviceWizardView;
			return new ModalWindowWorkflowScreen(dialogWindow);
		}
	}
}
