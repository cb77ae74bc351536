/*
 * Builds the DM read-data wizard as a modal screen. The view wraps the given wizard and becomes
 * the content of a wizard dialog window taken from the injected dialog service. The caller gets
 * back a ModalWindowWorkflowScreen over that window, typed as IDisposable.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Dm
{
	/// <summary>
	/// Builds the modal dialog for the DM read-data wizard.
	/// </summary>
	public class ReadDataFromDmDeviceWorkflowController : IReadDataFromDmDeviceWorkflowController
	{
		private readonly IDialogWindowService _dialogWindowService;

		public ReadDataFromDmDeviceWorkflowController(IDialogWindowService dialogWindowService)
		{
			_dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
		}

		public System.IDisposable CreateScreen(IReadDataWizard wizard)
		{
			var readDataFromDmDeviceWizardView = new ReadDataFromDmDeviceWizardView(wizard);
			var dialogWindow = _dialogWindowService.CreateWizardDialogWindow();
			// The view is put in the window before the screen is created, so the screen wraps a
			// window that already holds it.
			dialogWindow.Content = readDataFromDmDeviceWizardView;
			return new ModalWindowWorkflowScreen(dialogWindow);
		}
	}
}
