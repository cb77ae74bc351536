using System.Linq;
using System.Windows.Input;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData;
using Xunit;

namespace Norlebex.TelviTro.Tests.Launcher
{
    public class UserInterfaceTests
    {
        private static readonly ITranslationManager TranslationManager = new TranslationManager(
            LocalizationHelper.CreateTranslationProvider(new[] { "Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher" }),
            new EnumLocalizationKeyProvider());

        [Fact]
        public void MenusSwitchTheMainScreenBetweenHelpAndTheCompatibilityOverview()
        {
            var services = new Services();
            var structurer = new Structurer(new HelpViewModel(TranslationManager), new OverviewViewModel(TranslationManager),
                new ReadDataViewModel(services, TranslationManager));
            var navigation = new NavigationService(structurer);
            var content = structurer.GetMainContentViewModel();
            var fileMenu = new FileMenuViewModel(services, services, services, navigation);
            var helpMenu = new HelpMenuViewModel(navigation, new AboutController());

            Assert.Same(structurer.HelpVm, content.ActiveTab.ViewModel);
            fileMenu.ShowCompatibilityGuideCommand.Execute(null);
            Assert.Same(structurer.OverviewVm, content.ActiveTab.ViewModel);
            Assert.Equal("Overview", content.ActiveTab.TabName);
            Assert.Equal(1, content.DatabaseTabs.Concat(content.FirmwareTabs).Concat(content.HelpTabs).Count(t => t.IsSelected));
            helpMenu.ShowHelpTabCommand.Execute(null);
            Assert.Same(structurer.HelpVm, content.ActiveTab.ViewModel);
            Assert.Same(services.ReadUsb, fileMenu.ReadDataFromUsbDeviceCommand);
        }

        [Theory]
        [InlineData(PrimaryInspiroVersionEnum.V22Older, DeviceEnum.Inspiro, DeviceEnum.RogerTouchscreenMic)]
        [InlineData(PrimaryInspiroVersionEnum.AllRogerForEducationMicrophones, DeviceEnum.RogerNeckLoop, DeviceEnum.DigiMasterX)]
        public void OverviewSplitsTheDevicesOfTheCompatibilityFile(PrimaryInspiroVersionEnum version, DeviceEnum compatible, DeviceEnum notCompatible)
        {
            var overview = new OverviewViewModel(TranslationManager);

            overview.SelectedVersion = version;

            Assert.Contains(overview.CompatibleDevices, d => d.Device == compatible && d.IsCompatible);
            Assert.Contains(overview.NotCompatibleDevices, d => d.Device == notCompatible && !d.IsCompatible);
            Assert.Equal(21, overview.CompatibleDevices.Count + overview.NotCompatibleDevices.Count);
        }

        private class Structurer : IMainScreenStructurer
        {
            private readonly MainContentViewModel _content;

            public Structurer(IMainScreenViewModel helpVm, IMainScreenViewModel overviewVm, IMainScreenViewModel readDataVm)
            {
                HelpVm = helpVm;
                OverviewVm = overviewVm;
                _content = new MainContentViewModel(new IMainScreenViewModel[0], new[] { readDataVm, overviewVm }, new[] { helpVm });
            }

            public MainContentViewModel GetMainContentViewModel() => _content;

            public IMainScreenViewModel HelpVm { get; }

            public IMainScreenViewModel OverviewVm { get; }
        }

        private class Services : IReadDataService, IUpgradeService, ICompatibilityService
        {
            public readonly ICommand ReadUsb = new Command(o => { });
            public ICommand InitiateReadDataFromUsbDeviceWorkflowCommand => ReadUsb;
            public ICommand InitiateReadDataFromDmDeviceWorkflowCommand { get; } = new Command(o => { });
            public ICommand InitiateUpgradeUsbDeviceCommand { get; } = new Command(o => { });
            public ICommand InitiateUpgradeDmDeviceCommand { get; } = new Command(o => { });
            public ICommand StartCompatibilityWorkflowCommand { get; } = new Command(o => { });
        }

        private class AboutController : IAboutViewController
        {
            public void ShowAboutView()
            {
            }
        }
    }
}
