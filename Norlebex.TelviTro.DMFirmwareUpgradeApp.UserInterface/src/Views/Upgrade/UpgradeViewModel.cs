/*
 * Backs the upgrade tab. It takes the USB and DM upgrade commands from the service once, exposes
 * them unchanged, and supplies a translated title and the Upgrade tab icon.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade
{
	public class UpgradeViewModel : IUpgradeViewModel
	{
		private readonly ICommand _upgradeUsbDeviceCommand;
		private readonly ICommand _upgradeDmDeviceCommand;
		private readonly ITranslationManager _translationManager;

		public UpgradeViewModel(IUpgradeService upgradeService, ITranslationManager translationManager)
		{
			_translationManager = translationManager;
			Guard.ArgumentNotNull(upgradeService, "upgradeService");
			// Both command references are read once here. Later changes on the service are not
			// reflected.
			_upgradeUsbDeviceCommand = upgradeService.InitiateUpgradeUsbDeviceCommand;
			_upgradeDmDeviceCommand = upgradeService.InitiateUpgradeDmDeviceCommand;
		}

		public ICommand UpgradeUsbDeviceCommand => _upgradeUsbDeviceCommand;

		public ICommand UpgradeDmDeviceCommand => _upgradeDmDeviceCommand;

		public string Title
		{
			get
			{
				// Translate is called again on every read of Title, and its result is turned into
				// a string.
				return
					_translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.Upgrades.UpgradesView.Header")
						.ToString();
			}
		}

		public MainTabIcon TabIcon => MainTabIcon.Upgrade;
	}
}
