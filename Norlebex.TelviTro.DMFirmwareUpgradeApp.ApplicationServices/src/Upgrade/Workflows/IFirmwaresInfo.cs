/*
 * Holds the firmware choices as a collection view of IFirmwareItem, with validation and change
 * notification.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.General.Presentation.Collections;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
	public interface IFirmwaresInfo : IValidatable, INotifyPropertyChanged
	{
		ICollectionView<IFirmwareItem> Firmwares { get; }
	}
}
