/*
 * Turns a compatibility wizard into a modal wizard window. CreateScreen puts a new
 * CompatibilityWizardView, bound to the wizard, into a wizard dialog window. It wraps that window
 * in a ModalWindowWorkflowScreen and returns it as an IDisposable.
 */
using System;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.Chinook.UserInterface.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility.Wizards
{
    /// <summary>
    ///     Controller for the Compatibility Wizard.
    /// </summary>
    public class CompatibilityWorkflowController : ICompatibilityWorkflowController
    {
        private readonly IDialogWindowService _dialogWindowService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CompatibilityWorkflowController" /> class.
        /// </summary>
        /// <param name="dialogWindowService">The dialog window service.</param>
        public CompatibilityWorkflowController(IDialogWindowService dialogWindowService)
        {
            _dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
        }

        /// <inheritdoc />
        public IDisposable CreateScreen(ICompatibilityWizard compatibilityWizard)
        {
            IDialogWindow window = _dialogWindowService.CreateWizardDialogWindow();
            // A new view is built on each call, with the given wizard as its data context.
            window.Content = new CompatibilityWizardView(compatibilityWizard);

            // Nothing in this method shows the window; the caller gets it only inside the returned
            // disposable.
            return new ModalWindowWorkflowScreen(window);
        }
    }
}
