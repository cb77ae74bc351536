/*
 * Builds one MainContentViewModel from the six injected screen view models and hands that same
 * instance to every caller. It also keeps the help and overview view models so navigation can
 * reach them. Inventory goes in the page group. Compatibility, read-data, overview and upgrade go
 * in the tab group, in that order. Help goes in a separate group.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	public class MainScreenStructurer : IMainScreenStructurer
	{
		private readonly MainContentViewModel _singleInstance;
		private readonly IMainScreenViewModel _helpVm;
		private readonly IMainScreenViewModel _overviewVm;

		public MainScreenStructurer(IEquipmentInventoryViewModel inventoryVm, ICompatibilityViewModel compatibilityVm,
			IReadDataViewModel readDataVm, IOverviewViewModel overviewVm, IUpgradeViewModel upgradeVm,
			IHelpViewModel helpVm)
		{
			// The content view model is built once here, so GetMainContentViewModel returns the
			// same object on every call. Screen switches made through one caller are seen by all
			// callers.
			_singleInstance = CreateMainContentVm(inventoryVm, compatibilityVm, readDataVm, overviewVm, upgradeVm, helpVm);
			_helpVm = helpVm;
			_overviewVm = overviewVm;
		}

		private MainContentViewModel CreateMainContentVm(IEquipmentInventoryViewModel inventoryVm,
			ICompatibilityViewModel compatibilityVm, IReadDataViewModel readDataVm, IOverviewViewModel overviewVm,
			IUpgradeViewModel upgradeVm, IHelpViewModel helpVm)
		{
			var pageScreenVMs = new IMainScreenViewModel[] {inventoryVm};
			var tabScreenVMs = new IMainScreenViewModel[] {compatibilityVm, readDataVm, overviewVm, upgradeVm};
			var otherScreenVms = new IMainScreenViewModel[] {helpVm};

			var result = new MainContentViewModel(pageScreenVMs, tabScreenVMs, otherScreenVms);
			return result;
		}

		public MainContentViewModel GetMainContentViewModel()
		{
			return _singleInstance;
		}

		public IMainScreenViewModel HelpVm => _helpVm;

		public IMainScreenViewModel OverviewVm => _overviewVm;
	}
}
