namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About
{
    /// <summary>
    /// External interface for the about dialog view controller
    /// </summary>
    public interface IAboutViewController
    {
        /// <summary>
        /// Display the about information
        /// </summary>
        void ShowAboutView();
    }
}
