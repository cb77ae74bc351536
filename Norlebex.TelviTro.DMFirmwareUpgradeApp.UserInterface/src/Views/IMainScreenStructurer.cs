using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    /// <summary>
    /// Provides the structure for the Main Screen tabs
    /// </summary>
    public interface IMainScreenStructurer
    {
        /// <summary>
        /// Gets the main screen view model.  Control between the tabs will be handled in the main screen code behind.
        /// </summary>
        /// <returns>the view model for the main content section</returns>
        MainContentViewModel GetMainContentViewModel();

        /// <summary>
        /// View model of the help tab.
        /// </summary>
        IMainScreenViewModel HelpVm { get; }

        /// <summary>
        /// View model of the compatibility overview tab.
        /// </summary>
        IMainScreenViewModel OverviewVm { get; }
    }
}
