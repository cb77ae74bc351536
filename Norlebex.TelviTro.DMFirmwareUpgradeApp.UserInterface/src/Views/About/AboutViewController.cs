/*
 * Shows the About view in a fixed-size modal dialog centred on its owner. The dialog has an OK
 * button and a second, left-docked button that opens the EULA dialog through the EULA controller.
 * All four collaborators come in through the constructor. The About view is resolved from the
 * container on every call. ShowAboutView blocks until the dialog closes and returns nothing, so
 * callers never learn how it was closed.
 */
using System.Windows;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Eula;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About
{
    /// <summary>
    ///     Controller for the <see cref="AboutView" />.
    /// </summary>
    internal class AboutViewController : IAboutViewController
    {
        private readonly ITranslationManager _translationManager;
        private readonly IEulaViewController _eulaViewController;
        private readonly IDialogWindowService _dialogWindowService;
        private readonly IContainer _container;

                /// <summary>
        ///     Initializes a new instance of the <see cref="AboutViewController" /> class.
        /// </summary>
        /// <param name="dialogWindowService">The dialog window service.</param>
        /// <param name="container">The container.</param>
        /// <param name="translationManager">The translation manager.</param>
        /// <param name="eulaViewController">The eula view controller.</param>
        public AboutViewController(IDialogWindowService dialogWindowService, IContainer container, ITranslationManager translationManager, IEulaViewController eulaViewController)
        {
            // The value Guard.ArgumentNotNull returns is what gets stored, so each argument is
            // checked and assigned in one step.
            _dialogWindowService = Guard.ArgumentNotNull(dialogWindowService, "dialogWindowService");
            _container = Guard.ArgumentNotNull(container, "container");
            _translationManager = Guard.ArgumentNotNull(translationManager, "translationManager");
            _eulaViewController = Guard.ArgumentNotNull(eulaViewController, "eulaViewController");
        }

        /// <inheritdoc />
        public void ShowAboutView()
        {
            IDialogWindow dialogWindow = _dialogWindowService.CreateDialogWindow();
            dialogWindow.DialogWindowStyle = DialogWindowStyle.Dialog;
            dialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialogWindow.ResizeMode = ResizeMode.NoResize;
            dialogWindow.HasCloseButton = false;
            dialogWindow.Result = DialogWindowResult.Ok;
            dialogWindow.DialogWindowButtons = DialogWindowButtons.OK;
            // The second button's caption is translated on each call; unlike the EULA dialog, this
            // dialog sets no title.
            dialogWindow.Button2Content = _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.About.Eula");
            dialogWindow.Button2Dock = System.Windows.Controls.Dock.Left;
            // The command ignores its parameter. While the About dialog is showing modally, it
            // opens the EULA dialog from inside it, so the About dialog stays open underneath.
            dialogWindow.Button2Command = new Command(x =>
            {
                _eulaViewController.ShowEulaView();
            });
            dialogWindow.Content = _container.Resolve<AboutView>();

            // Blocks until the dialog closes; the result it returns is not used.
            dialogWindow.ShowDialog();
        }
    }
}
