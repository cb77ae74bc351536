/*
 * Builds a headless dependency injection container the way the application's bootstrapper does, so
 * tests can drive the real services, view models and workflows through their commands. The
 * constructor registers the infrastructure in a fixed order: attributes and settings, logging,
 * workflow infrastructure, translation, dispatcher, platform tasks, application services and then
 * the non-WPF view models. It then registers replacements for what needs WPF: a main screen
 * structurer without the inventory tab, a tools service with null commands, and the one scripted
 * User for every workflow controller and the about view. Tests call Resolve for services, Plug to
 * attach simulated accessories, Press to click a command, and Dispose to tear down the container,
 * the log facilities and the simulated bus.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.IoC;
using IDependencyInjectionContainer = Norlebex.General.IoC.IDependencyInjectionContainer;
using Norlebex.General.Logging;
using Norlebex.General.Logging.Infrastructure;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.Infrastructure;
using Norlebex.General.Presentation.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.UiFramework.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Container;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Logging;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Tests.Devices;
using Xunit;
using Connectors = Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors;
using ApplicationServicesRegistration = Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure.IContainerRegistration;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// The jobs share the device stand-in's bus and flip EmulateDeviceServices, so they run apart
    /// from the parallel tests, with the device tests.
    /// </summary>
    [CollectionDefinition("Jobs", DisableParallelization = true)]
    public class JobsCollection
    {
    }

    /// <summary>
    /// The container as Bootstrapper.ConfigureContainer builds it, without what needs WPF: the Chinook
    /// window services and the user interface's region manager, views, controllers and tools
    /// service. The controllers are the scripted <see cref="User"/>; the main screen goes without
    /// the (WPF) inventory tab.
    /// </summary>
    internal sealed class JobsHost : IDisposable
    {
        /// <summary>
        /// Created in the constructor and registered as externally controlled; Dispose releases it
        /// after the container.
        /// </summary>
        private readonly LogFacilitiesManager _logFacilitiesManager;

        /// <summary>
        /// Both arguments are optional: without settings a new UserSettings is used, and
        /// emulateDeviceServices applies only while the platform tasks are configured.
        /// </summary>
        public JobsHost(IInventoryServiceUserSettings userSettings = null, bool emulateDeviceServices = false)
        {
            Container = new ContainerFactory().CreateContainer();
            UserSettings = userSettings ?? new UserSettings();
            // Log files go under the system temp folder, and UnchangedNames passes each category
            // name through as given.
            _logFacilitiesManager = new LogFacilitiesManager(Path.GetTempPath(), new UnchangedNames());

            // Bootstrapper.ConfigureContainer
            Container.RegisterNamedDependencyAttribute<NamedDependencyAttribute>(a => a.InstanceName);
            // The service name comes from the attribute's ExplicitName alone; the type argument t
            // is not used.
            Container.RegisterTypeBasedDependencyAttribute<LogServiceNameAttribute>((a, t) => a.ExplicitName);
            Container.RegisterSingletonInstance(UserSettings);
            // ConfigureLoggingInfrastructure
            Container.RegisterExternallyControlledInstance<ILogFacilitiesManager>(_logFacilitiesManager);
            Container.RegisterNamedInitializationMapping<ILogService, NamedLogService>();
            // ConfigureWorkflowInfrastructure
            var adapter = new DependencyInjectionContainerAdapter(Container);
            // ServiceInfrastructureHelper is handed the adapter rather than the container, and the
            // background task service it registers logs through BackgroundTasksLogService.
            ServiceInfrastructureHelper.RegisterBackgroundTasksService<BackgroundTasksLogService>(adapter);
            ServiceInfrastructureHelper.RegisterWorkflowInfrastructure(adapter);
            // ConfigureTranslationInfrastructure (the launcher's resources; App.config names others for the launcher tests)
            TranslationManager = new TranslationManager(LocalizationHelper.CreateTranslationProvider(new[] { "Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher" }),
                new Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization.EnumLocalizationKeyProvider());
            // The same manager is registered twice, once through the ITranslationManager type of
            // the property and once as ITranslationProvider, so a language change made through
            // either interface applies to both.
            Container.RegisterSingletonInstance(TranslationManager);
            Container.RegisterExternallyControlledInstance((ITranslationProvider)TranslationManager);
            // ConfigureUiInfrastructure
            Container.RegisterSingletonInstance<IDispatcher>(new DispatcherAdapter(Dispatcher.CurrentDispatcher));
            // ConfigurePlatfromTasks
            Container.RegisterSingleton<Platform.Tasks.Infrastructure.IContainer, Connectors.Platform.Tasks.Container>();
            // The section is shared by the whole process, so the flag is set just for the
            // Configure call below and set back to false in finally, even if Configure throws, so
            // later hosts do not pick it up.
            var section = (TasksConfigurationSection)ConfigurationManager.GetSection("TasksConfiguration");
            section.EmulateDeviceServices = emulateDeviceServices;
            try
            {
                // The platform tasks register their services while the flag above holds the
                // requested value; the emulated-device test relies on this.
                new Platform.Tasks.ContainerConfigurator().Configure(new Connectors.Platform.Tasks.ContainerRegistration(Container));
            }
            finally
            {
                section.EmulateDeviceServices = false;
            }
            // ConfigurePlatfromUserInterface: the Chinook window services are WPF, used only by the user interface's controllers replaced below.
            // ConfigureApplicationServices
            Container.RegisterSingleton<DMFirmwareUpgradeApp.ApplicationServices.Infrastructure.IContainer, Connectors.ApplicationServices.Infrastructure.Container>();
            // The application services configurator registers through WithoutToolsService, which
            // drops its singleton IToolsService registration so that ToolsWithoutWpf, registered
            // below, stands in for it.
            new DMFirmwareUpgradeApp.ApplicationServices.ContainerConfigurator().Configure(
                new WithoutToolsService(new Connectors.ApplicationServices.Infrastructure.ContainerRegistration(Container)));
            // ConfigureUserInterface: the lines of the user interface's ContainerConfigurator whose classes need no WPF.
            Container.RegisterSingleton<DMFirmwareUpgradeApp.UserInterface.Infrastructure.IContainer, Connectors.UserInterface.Infrastructure.Container>();
            var ui = new Connectors.UserInterface.Infrastructure.ContainerRegistration(Container);
            ui.RegisterType<INavigationService, NavigationService>();
            ui.RegisterType<ICompatibilityViewModel, CompatibilityViewModel>();
            ui.RegisterType<IHelpViewModel, HelpViewModel>();
            ui.RegisterType<IFileMenuViewModel, FileMenuViewModel>();
            ui.RegisterType<IHelpMenuViewModel, HelpMenuViewModel>();
            ui.RegisterType<IOverviewViewModel, OverviewViewModel>();
            ui.RegisterType<IReadDataViewModel, ReadDataViewModel>();
            ui.RegisterType<IUpgradeViewModel, UpgradeViewModel>();
            // The event bus is a singleton, so every view model that takes IApplicationEventBus
            // gets the same instance.
            ui.RegisterSingleton<IApplicationEventBus, ApplicationEventBus>();

            // What cannot run here
            Container.RegisterSingleton<IMainScreenStructurer, MainScreenWithoutInventory>();
            Container.RegisterSingletonInstance<IToolsService>(new ToolsWithoutWpf());
            // One User answers every controller interface, so its Seen list holds all questions
            // and stages from all workflows in the order they happened, and tests reach it through
            // the User property.
            Container.RegisterSingletonInstance<IReadDataFromUsbDeviceWorkflowController>(User);
            Container.RegisterSingletonInstance<IReadDataFromDmDeviceWorkflowController>(User);
            Container.RegisterSingletonInstance<IUpgradeUsbDeviceWorkflowController>(User);
            Container.RegisterSingletonInstance<IUpgradeDmDeviceWorkflowController>(User);
            Container.RegisterSingletonInstance<ICompatibilityWorkflowController>(User);
            Container.RegisterSingletonInstance<IFmSuccesswareController>(User);
            Container.RegisterSingletonInstance<IOpenInventoryWorkflowController>(User);
            Container.RegisterSingletonInstance<ISaveInventoryWorkflowController>(User);
            Container.RegisterSingletonInstance<ISavePendingInventoryChangesWorkflowController>(User);
            Container.RegisterSingletonInstance<IDeleteSelectedDevicesWorkflowController>(User);
            Container.RegisterSingletonInstance<IDetectAndAddDeviceWorkflowController>(User);
            Container.RegisterSingletonInstance<IAboutViewController>(User);
        }

        /// <summary>
        /// Tests may add registrations after construction, as the low-battery test does with its
        /// fake device services.
        /// </summary>
        public IDependencyInjectionContainer Container { get; }

        public IInventoryServiceUserSettings UserSettings { get; }

        /// <summary>
        /// Exposed so tests can switch and restore the language and translate enum values directly.
        /// </summary>
        public ITranslationManager TranslationManager { get; }

        /// <summary>
        /// The property initializer runs before the constructor body, so User already exists when
        /// the registrations above hand it to the container.
        /// </summary>
        public User User { get; } = new User();

        /// <summary>
        /// As a button does: only an enabled command runs.
        /// </summary>
        public static void Press(ICommand command)
        {
            // A disabled command fails the test here, before Execute is reached.
            Assert.True(command.CanExecute(null));
            command.Execute(null);
        }

        /// <summary>
        /// Connects USB accessories (their Plug) to the simulated bus, emptied first, and waits until
        /// the device monitor lists them all.
        /// </summary>
        public void Plug(params Action[] plugs)
        {
            // The accessor comes from the container, so it is the same device accessor service the
            // workflows resolve.
            var accessor = Resolve<IDeviceAccessorService>();
            // The bus is emptied first, so the count passed to DetectUsbDevices equals the plugs
            // given here: Plug(a, b) runs a, then b, then waits for 2.
            DeviceJobsHost.EmptyBus(accessor);
            foreach (var plug in plugs) plug();
            DeviceJobsHost.DetectUsbDevices(accessor, plugs.Length);
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public void Dispose()
        {
            // The container goes first, then the log facilities it was given, then every simulated
            // device is unplugged so the next host starts on an empty bus.
            Container.Dispose();
            _logFacilitiesManager.Dispose();
            SimulatedHidBus.UnplugAll();
        }

        /// <summary>
        /// Nothing here prints or copies (WPF).
        /// </summary>
        private sealed class ToolsWithoutWpf : IToolsService
        {
            /// <summary>
            /// Both commands are null, so there is no copy or print command to run.
            /// </summary>
            public ICommand CopyDocumentToClipboardCommand => null;

            public ICommand PrintDocumentCommand => null;
        }

        /// <summary>
        /// MainScreenStructurer's screens without the equipment inventory tab, whose view model is WPF.
        /// </summary>
        private sealed class MainScreenWithoutInventory : IMainScreenStructurer
        {
            /// <summary>
            /// Built once in the constructor; GetMainContentViewModel returns this same instance on
            /// every call, so menus and tests act on one set of tabs.
            /// </summary>
            private readonly MainContentViewModel _content;

            public MainScreenWithoutInventory(ICompatibilityViewModel compatibilityVm, IReadDataViewModel readDataVm,
                IOverviewViewModel overviewVm, IUpgradeViewModel upgradeVm, IHelpViewModel helpVm)
            {
                // The first group, the database tabs, is empty where the inventory tab would be;
                // the four firmware tabs follow in the order the startup test asserts, then the
                // help tab.
                _content = new MainContentViewModel(new IMainScreenViewModel[0],
                    new IMainScreenViewModel[] { compatibilityVm, readDataVm, overviewVm, upgradeVm }, new IMainScreenViewModel[] { helpVm });
                // HelpVm and OverviewVm are the same instances placed in the tabs above.
                HelpVm = helpVm;
                OverviewVm = overviewVm;
            }

            public MainContentViewModel GetMainContentViewModel() => _content;

            public IMainScreenViewModel HelpVm { get; }

            public IMainScreenViewModel OverviewVm { get; }
        }

        /// <summary>
        /// Passes every registration on to the wrapped registration, except a singleton registered
        /// for the IToolsService type, which it drops.
        /// </summary>
        private sealed class WithoutToolsService : ApplicationServicesRegistration
        {
            private readonly ApplicationServicesRegistration _registration;

            public WithoutToolsService(ApplicationServicesRegistration registration)
            {
                _registration = registration;
            }

            public void RegisterType<TFrom, TTo>() where TTo : TFrom
            {
                _registration.RegisterType<TFrom, TTo>();
            }

            public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
            {
                // Only the TFrom type is checked, and only here; RegisterType calls for
                // IToolsService still pass through.
                if (typeof(TFrom) != typeof(IToolsService)) _registration.RegisterSingleton<TFrom, TTo>();
            }
        }

        private sealed class UnchangedNames : ICategoryNameAdjuster
        {
            public string AdjustCategoryName(string categoryName)
            {
                // Returns the category name as given, with no change.
                return categoryName;
            }
        }
    }
}
