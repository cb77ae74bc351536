using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
    /// <summary>
    /// Model interface for the help menu
    /// </summary>
    public interface IHelpMenuViewModel
    {
        /// <summary>
        /// Command to show the help tab
        /// </summary>
        ICommand ShowHelpTabCommand { get; }

        /// <summary>
        /// Command to show the about dialog
        /// </summary>
        ICommand ShowAboutDialogCommand { get; }
    }
}
