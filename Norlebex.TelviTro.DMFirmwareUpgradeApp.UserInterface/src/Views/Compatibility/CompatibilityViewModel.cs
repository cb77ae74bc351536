/*
 * Backs the compatibility tab. It hands the compatibility service's workflow-start command to the
 * view and supplies the tab's translated title and icon for the main screen.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility
{
    /// <inheritdoc />
    public class CompatibilityViewModel : ICompatibilityViewModel
    {
         private readonly ITranslationManager _translationManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CompatibilityViewModel" /> class.
        /// </summary>
        /// <param name="compatibilityService">The compatibility info service.</param>
        /// <param name="translationManager">The translation manager.</param>
        public CompatibilityViewModel(ICompatibilityService compatibilityService, ITranslationManager translationManager)
        {
            // Neither argument is checked for null here. A null service throws on the next line,
            // when its command is read.
            _translationManager = translationManager;
            // The command is read once and kept, because the property's setter is private and used
            // only here. If the service later exposes a different command, this view model still
            // holds the first one.
            StartCompatibilityWorkflowCommand = compatibilityService.StartCompatibilityWorkflowCommand;
        }

        /// <inheritdoc />
        public ICommand StartCompatibilityWorkflowCommand { get; private set; }

        #region IMainScreenViewModel Members

        /// <inheritdoc />
        public string Title
        {
            // Translated again on every read rather than cached; the result of Translate is turned
            // into a string before it is returned.
            get { return _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.Compatibility.CompatibilityView.Header").ToString(); }
        }

        /// <inheritdoc />
        public MainTabIcon TabIcon
        {
            get { return MainTabIcon.Compatibility; }
        }
        #endregion
    }
}
