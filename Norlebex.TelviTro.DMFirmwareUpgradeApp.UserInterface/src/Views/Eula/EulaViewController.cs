/*
 * Shows the EULA view in a modal, non-resizable dialog centred on its owner, with a translated
 * title and one OK button. The view is resolved from the container on every call. ShowEulaView
 * blocks until the dialog closes. The About dialog's second button reaches this same method
 * through IEulaViewController.
 */
using System.Windows;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Eula
{
    /// <summary>
    ///     Controller which presents the eula view.
    /// </summary>
    public class EulaViewController : IEulaViewController
    {
        private readonly ITranslationManager _translationManager;
        private readonly IDialogWindowService _dialogWindowService;
        private readonly IContainer _container;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EulaViewController" /> class.
        /// </summary>
        /// <param name="dialogWindowService">The dialog window service.</param>
        /// <param name="container">The container.</param>
        /// <param name="translationManager">The translation manager.</param>
        public EulaViewController(IDialogWindowService dialogWindowService, IContainer container, ITranslationManager translationManager)
        {
            // Each argument is stored as the value Guard.ArgumentNotNull returns, so checking and
            // assigning happen together.
            _dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
            _container = Guard.ArgumentNotNull(container, "container");
            _translationManager = Guard.ArgumentNotNull(translationManager, "translationManager");
        }

        #region IEulaViewController Members

        /// <inheritdoc />
        public void ShowEulaView()
        {
            IDialogWindow dialogWindow = _dialogWindowService.CreateDialogWindow();
            dialogWindow.DialogWindowStyle = DialogWindowStyle.Dialog;
            dialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialogWindow.ResizeMode = ResizeMode.NoResize;
            dialogWindow.HasCloseButton = false;
            // The result is preset to Ok before the dialog is shown, as in the About dialog.
            dialogWindow.Result = DialogWindowResult.Ok;
            // Unlike the About dialog, this dialog sets a title; the translated value is turned
            // into a string first.
            dialogWindow.Title = _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Eula.Title").ToString();
            dialogWindow.DialogWindowButtons = DialogWindowButtons.OK;
            dialogWindow.Content = _container.Resolve<EulaView>();

            // The returned result is discarded, so callers cannot tell how the dialog was closed.
            dialogWindow.ShowDialog();
        }
        #endregion
    }
}
