/*
 * Describes one firmware choice: the firmware, its version, and flags for whether it is the
 * current one and whether it is the latest.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.Chinook.UiFramework.Common;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
	public interface IFirmwareItem : IValidatable, INotifyPropertyChanged
	{
		Firmware Firmware { get; }
		FirmwareVersion Version { get; }
		bool IsCurrent { get; }
		bool IsLatest { get; }
    }
}
