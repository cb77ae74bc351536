/*
 * Wires the application's dependency container. Configure first registers a region manager, then
 * maps each workflow controller, view controller, view model and UI service interface to one
 * concrete class. Most mappings go through RegisterType, while the event bus and the main screen
 * structurer go through RegisterSingleton. The region manager is registered as a single instance
 * built here, together with adapters for Selector, ItemsControl and ContentControl region hosts.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Usb;
using Norlebex.General.Presentation.Composite;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Eula;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    public class ContainerConfigurator : IContainerConfigurator
    {
        public void Configure(IContainerRegistration containerRegistration)
        {
            ConfigureRegionManager(containerRegistration);

            // These are the workflow controllers for reading data and upgrading firmware over USB
            // and DM, for compatibility checks and for opening the inventory, plus navigation;
            // each interface resolves to exactly one class.
            containerRegistration.RegisterType<IReadDataFromUsbDeviceWorkflowController, ReadDataFromUsbDeviceWorkflowController>();
            containerRegistration.RegisterType<IReadDataFromDmDeviceWorkflowController, ReadDataFromDmDeviceWorkflowController>();
            containerRegistration.RegisterType<IUpgradeUsbDeviceWorkflowController, UpgradeUsbDeviceWorkflowController>();
            containerRegistration.RegisterType<IUpgradeDmDeviceWorkflowController, UpgradeDmDeviceWorkflowController>();
            containerRegistration.RegisterType<ICompatibilityWorkflowController, CompatibilityWorkflowController>();
            containerRegistration.RegisterType<INavigationService, NavigationService>();
            containerRegistration.RegisterType<IOpenInventoryWorkflowController, OpenInventoryWorkflowController>();
            // These are the view controllers for the about, EULA and FmSuccessware screens,
            // followed by the inventory save, pending-change save, device deletion and device
            // detection workflows.
            containerRegistration.RegisterType<IAboutViewController, AboutViewController>();
            containerRegistration.RegisterType<IEulaViewController, EulaViewController>();
            containerRegistration.RegisterType<IFmSuccesswareController, FmSuccesswareController>();
            containerRegistration.RegisterType<ISaveInventoryWorkflowController, SaveInventoryWorkflowController>();
            containerRegistration.RegisterType<ISavePendingInventoryChangesWorkflowController, SavePendingInventoryChangesWorkflowController>();
            containerRegistration.RegisterType<IDeleteSelectedDevicesWorkflowController, DeleteSelectedDevicesWorkflowController>();
            containerRegistration.RegisterType<IDetectAndAddDeviceWorkflowController, DetectAndAddDeviceWorkflowController>();
            // These are the view models for the menus, the shell and each main screen; a view
            // model that depends on an interface missing from this list can't get that dependency
            // from this configuration.
            containerRegistration.RegisterType<IAboutViewModel, AboutViewModel>();
            containerRegistration.RegisterType<ICompatibilityViewModel, CompatibilityViewModel>();
            containerRegistration.RegisterType<IHelpViewModel, HelpViewModel>();
            containerRegistration.RegisterType<IFileMenuViewModel, FileMenuViewModel>();
            containerRegistration.RegisterType<IHelpMenuViewModel, HelpMenuViewModel>();
            containerRegistration.RegisterType<IMainShellViewModel, MainShellViewModel>();
            containerRegistration.RegisterType<IOverviewViewModel, OverviewViewModel>();
            containerRegistration.RegisterType<IReadDataViewModel, ReadDataViewModel>();
            containerRegistration.RegisterType<IUpgradeViewModel, UpgradeViewModel>();
            containerRegistration.RegisterType<IEquipmentInventoryViewModel, EquipmentInventoryViewModel>();
            // FileDialogService is the implementation handed to anything that asks for
            // IFileDialogService.
            containerRegistration.RegisterType<IFileDialogService, FileDialogService>();
            // ApplicationEventBus keeps its subscriptions on the instance, so the code that raises
            // MainWindowClosing and the code that subscribes must receive the same object for the
            // notice to arrive.
            containerRegistration.RegisterSingleton<IApplicationEventBus, ApplicationEventBus>();
            containerRegistration.RegisterSingleton<IMainScreenStructurer, MainScreenStructurer>();
        }

        /// <summary>
        /// Builds the adapter table that tells the region manager how to place views into each kind
        /// of host control, then registers the resulting manager.
        /// </summary>
        private static void ConfigureRegionManager(IContainerRegistration containerRegistration)
        {
            var regionManagerAdapters = new RegionAdapterMappings();
            // Selector derives from ItemsControl, so controls such as ListBox or TabControl match
            // both of these registered types; the Selector mapping is the more specific of the
            // two.
            regionManagerAdapters.RegisterMapping(typeof(System.Windows.Controls.Primitives.Selector), new SelectorRegionAdapter());
            regionManagerAdapters.RegisterMapping(typeof(System.Windows.Controls.ItemsControl), new ItemsControlRegionAdapter());
            regionManagerAdapters.RegisterMapping(typeof(System.Windows.Controls.ContentControl), new ContentControlRegionAdapter());
            // The adapter mappings must be complete before the RegionManager is constructed from
            // them; the one instance created here is what the container hands out for
            // IRegionManager.
            containerRegistration.RegisterSingletonInstance<IRegionManager>(new RegionManager(regionManagerAdapters));
        }
    }
}
