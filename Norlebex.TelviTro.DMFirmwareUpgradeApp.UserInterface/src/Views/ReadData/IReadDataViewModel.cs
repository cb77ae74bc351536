using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData
{
    /// <summary>
    /// Interface (as required by InSight!) for view model of the read data page
    /// </summary>
    public interface IReadDataViewModel : IMainScreenViewModel
    {
        /// <summary>
        /// Command that is executed when read from usb device was requested
        /// </summary>
        ICommand ReadDataFromUsbDeviceCommand { get; }

        /// <summary>
        /// Command that is executed when read from devmaster was requested
        /// </summary>
        ICommand ReadDataFromDmDeviceCommand { get; }
    }
}
