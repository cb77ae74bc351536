/*
 * Extends the dialog window service with a shortcut that asks it for an ordinary dialog window,
 * switches that window's style to Wizard and returns it ready for the caller to fill and show.
 */
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface
{
    public static class DialogWindowServiceExtensions
    {
        /// <summary>
        /// Creates a dialog window laid out as a wizard.
        /// </summary>
        public static IDialogWindow CreateWizardDialogWindow(this IDialogWindowService dialogWindowService)
        {
            Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
            var dialogWindow = dialogWindowService.CreateDialogWindow();
            dialogWindow.DialogWindowStyle = DialogWindowStyle.Wizard;
            return dialogWindow;
        }
    }
}
