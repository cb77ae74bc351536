using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
    /// <summary>
    /// Model interface for the file menu
    /// </summary>
    public interface IFileMenuViewModel
    {
        /// <summary>
        /// Command to read firmware, settings and log data from usb device
        /// </summary>
        ICommand ReadDataFromUsbDeviceCommand { get; }

        /// <summary>
        /// Command to read firmware, settings and log data from devmaster
        /// </summary>
        ICommand ReadDataFromDmDeviceCommand { get; }

        /// <summary>
        /// Command to upgrade firmware and/or settings on usb device
        /// </summary>
        ICommand UpgradeUsbDeviceCommand { get; }

        /// <summary>
        /// Command to upgrade firmware and/or settings to devmaster
        /// </summary>
        ICommand UpgradeDmDeviceCommand { get; }

        /// <summary>
        /// Command to start the manual compatibility check workflow
        /// </summary>
        ICommand CompatibilityInfoCommand { get; }

        /// <summary>
        /// Command to show the compatibility guide
        /// </summary>
        ICommand ShowCompatibilityGuideCommand { get; }

        /// <summary>
        /// Command to exit the DM FU
        /// </summary>
        ICommand ExitCommand { get; }
    }
}
