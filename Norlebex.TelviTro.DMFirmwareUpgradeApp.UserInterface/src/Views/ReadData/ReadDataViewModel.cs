/*
 * Backs the read-data tab. It takes the USB and DM read-data workflow commands from the service
 * once, exposes them unchanged, and supplies a translated title and the ReadData tab icon.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData
{
	public class ReadDataViewModel : IReadDataViewModel
	{
		private readonly ICommand _readDataFromUsbDeviceCommand;
		private readonly ICommand _readDataFromDmDeviceCommand;
		private readonly ITranslationManager _translationManager;

		public ReadDataViewModel(IReadDataService readDataService, ITranslationManager translationManager)
		{
			_translationManager = translationManager;
			Guard.ArgumentNotNull(readDataService, "readDataService");
			// Both command references are read once here. If the service later returned different
			// commands, this view model would keep the first ones.
			_readDataFromUsbDeviceCommand = readDataService.InitiateReadDataFromUsbDeviceWorkflowCommand;
			_readDataFromDmDeviceCommand = readDataService.InitiateReadDataFromDmDeviceWorkflowCommand;
		}

		public ICommand ReadDataFromUsbDeviceCommand => _readDataFromUsbDeviceCommand;

		public ICommand ReadDataFromDmDeviceCommand => _readDataFromDmDeviceCommand;

		public string Title
		{
			get
			{
				// Translate is called again on every read of Title, and its result is turned into
				// a string.
				return
					_translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.ReadData.ReadDataView.Header")
						.ToString();
			}
		}

		public MainTabIcon TabIcon => MainTabIcon.ReadData;
	}
}
