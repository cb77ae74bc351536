/*
 * Exposes the commands that start upgrading a USB device or a DM device.
 */
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade
{
    public interface IUpgradeService
    {
        ICommand InitiateUpgradeUsbDeviceCommand { get; }
        ICommand InitiateUpgradeDmDeviceCommand { get; }
    }
}
