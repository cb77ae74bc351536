using System.Windows;
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
	/// <summary>
	/// File menu; the device commands are the services' own, so menu and tabs share their state.
	/// </summary>
	public class FileMenuViewModel : IFileMenuViewModel
	{
		public FileMenuViewModel(IReadDataService readDataService, IUpgradeService upgradeService,
			ICompatibilityService compatibilityService, INavigationService navigationService)
		{
			Guard.ArgumentNotNull(readDataService, "readDataService");
			Guard.ArgumentNotNull(upgradeService, "upgradeService");
			Guard.ArgumentNotNull(compatibilityService, "compatibilityService");
			Guard.ArgumentNotNull(navigationService, "navigationService");

			ReadDataFromUsbDeviceCommand = readDataService.InitiateReadDataFromUsbDeviceWorkflowCommand;
			ReadDataFromDmDeviceCommand = readDataService.InitiateReadDataFromDmDeviceWorkflowCommand;
			UpgradeUsbDeviceCommand = upgradeService.InitiateUpgradeUsbDeviceCommand;
			UpgradeDmDeviceCommand = upgradeService.InitiateUpgradeDmDeviceCommand;
			CompatibilityInfoCommand = compatibilityService.StartCompatibilityWorkflowCommand;
			// The compatibility guide is the overview tab.
			ShowCompatibilityGuideCommand = new Command(o => navigationService.NavigateToCompatibility());
			// Closing the main window (rather than shutting down) lets the closing handlers ask to
			// save pending changes.
			ExitCommand = new Command(o => Application.Current.MainWindow.Close());
		}

		public ICommand ReadDataFromUsbDeviceCommand { get; }

		public ICommand ReadDataFromDmDeviceCommand { get; }

		public ICommand UpgradeUsbDeviceCommand { get; }

		public ICommand UpgradeDmDeviceCommand { get; }

		public ICommand CompatibilityInfoCommand { get; }

		public ICommand ShowCompatibilityGuideCommand { get; }

		public ICommand ExitCommand { get; }
	}
}
