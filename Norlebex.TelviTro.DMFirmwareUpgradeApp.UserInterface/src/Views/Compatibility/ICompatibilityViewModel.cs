using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility
{
    /// <summary>
    /// Interface (as required by InSight!) for view model of the compatibility page
    /// </summary>
    public interface ICompatibilityViewModel : IMainScreenViewModel
    {
        /// <summary>
        /// Command to is executed when user wants to start the compatibility check
        /// </summary>
        ICommand StartCompatibilityWorkflowCommand { get; }
    }
}
