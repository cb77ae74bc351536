/*
 * Shows a modal warning message box that holds the check view, and turns the user's choice into an
 * FmSuccesswareResult. The box gets a translated title and main instruction, OK and Cancel
 * buttons, and no close button. Its content view is resolved from the container on each call. Any
 * result other than Cancel maps to EcrSignedSuccessfully, and Cancel maps to Cancelled. The method
 * shows the box once and does not loop.
 */
using System.Windows;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;
using Norlebex.General.Core;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Localization;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.FmSuccessware
{
    /// <summary>
    ///     Controller for the <see cref="CheckFmSuccesswareView" />
    /// </summary>
    public class FmSuccesswareController : IFmSuccesswareController
    {
        private readonly IDialogWindowService _dialogWindowService;
        private readonly IContainer _container;
        private readonly ITranslationManager _translationManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FmSuccesswareController" /> class.
        /// </summary>
        /// <param name="dialogWindowService">The dialog window service.</param>
        /// <param name="container">The container.</param>
        /// <param name="translationManager">The translation manager.</param>
        public FmSuccesswareController(IDialogWindowService dialogWindowService, IContainer container, ITranslationManager translationManager)
        {
            // Stored without null checks, unlike the About and EULA controllers.
            _dialogWindowService = dialogWindowService;
            _container = container;
            _translationManager = translationManager;
        }

        /// <inheritdoc />
        public FmSuccesswareResult RequestFmSuccesswareRunning()
        {
            // A message box window is used so the warning style and main instruction are
            // available. It is then configured like the dialog windows elsewhere and given the
            // check view as its content.
            IMessageBoxWindow dialogWindow = _dialogWindowService.CreateMessageBoxWindow();
            dialogWindow.MessageBoxStyle = MessageBoxStyle.Warning;
            dialogWindow.MainInstruction = _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.FmSuccessware.Warning.Title").ToString();

            dialogWindow.DialogWindowStyle = DialogWindowStyle.Dialog;
            dialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialogWindow.ResizeMode = ResizeMode.NoResize;
            dialogWindow.HasCloseButton = false;
            dialogWindow.Title = _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.FmSuccessware.Title").ToString();
            // OKCancel supplies the two outcomes mapped below. Unlike the About and EULA dialogs,
            // no initial Result is set here.
            dialogWindow.DialogWindowButtons = DialogWindowButtons.OKCancel;
            dialogWindow.Content = _container.Resolve<CheckFmSuccesswareView>();

            // Only Cancel falls through to the final return and ends the check; OK (the user closed
            // FM Successware) checks again.
            if (dialogWindow.ShowDialog() != DialogWindowResult.Cancel)
            {
                // Example: pressing OK yields DialogWindowResult.Ok, which is not Cancel, so
                // EcrSignedSuccessfully is returned without any further check.
                return FmSuccesswareResult.EcrSignedSuccessfully;
            }

            return FmSuccesswareResult.Cancelled;
        }
    }
}
