/*
 * Presents a device's product name and firmware version, with validation and change notification.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public interface IDeviceInfo : IValidatable, INotifyPropertyChanged
    {
        string ProductName { get; }
        FirmwareVersion FirmwareVersion { get; }
    }
}
