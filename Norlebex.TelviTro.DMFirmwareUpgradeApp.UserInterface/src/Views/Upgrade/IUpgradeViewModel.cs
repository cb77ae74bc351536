using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade
{
    /// <summary>
    /// Interface (as required by InSight!) for view model of the upgrade data page
    /// </summary>
    public interface IUpgradeViewModel : IMainScreenViewModel
    {
        /// <summary>
        /// Command that is executed when upgrade on a usb device should be performed 
        /// </summary>
        ICommand UpgradeUsbDeviceCommand { get; }

        /// <summary>
        /// Command that is executed when upgrade on a devmaster should be performed 
        /// </summary>
        ICommand UpgradeDmDeviceCommand { get; }
    }
}
