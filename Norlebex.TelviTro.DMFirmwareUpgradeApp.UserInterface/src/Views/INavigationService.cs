namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    /// <summary>
    /// Interface for views that want to navigate to another view using the MainContent
    /// IRegionManager.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Navigates to the Help view. Dependencies will not be resolved correctly if we try to inject the MainContent
        /// region manager into the constructor. So just add a method to this interface and wrap the navigation called 
        /// </summary>
        void NavigateToHelp();
        /// <summary>
        /// Navigates to the Compatibility view. (see <see cref="NavigateToHelp"/>)
        /// </summary>
        void NavigateToCompatibility();
    }
}
