using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Threading;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.IoC;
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
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade;
using Norlebex.TelviTro.Platform.Tasks;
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
    /// The container as Bootstrapper.ConfigureContainer builds it, without what needs WPF: the 004
    /// window services and 006's region manager, views, controllers and tools service. The
    /// controllers are the scripted <see cref="User"/>; the WPF-bound tools service and inventory
    /// view model are interface proxies answering defaults.
    /// </summary>
    internal sealed class JobsHost : IDisposable
    {
        private readonly LogFacilitiesManager _logFacilitiesManager;

        public JobsHost(IInventoryServiceUserSettings userSettings = null, bool emulateDeviceServices = false)
        {
            Container = new ContainerFactory().CreateContainer();
            UserSettings = userSettings ?? new UserSettings();
            _logFacilitiesManager = new LogFacilitiesManager(Path.GetTempPath(), new UnchangedNames());

            // Bootstrapper.ConfigureContainer
            Container.RegisterNamedDependencyAttribute<NamedDependencyAttribute>(a => a.InstanceName);
            Container.RegisterTypeBasedDependencyAttribute<LogServiceNameAttribute>((a, t) => a.ExplicitName);
            Container.RegisterSingletonInstance(UserSettings);
            // ConfigureLoggingInfrastructure
            Container.RegisterExternallyControlledInstance<ILogFacilitiesManager>(_logFacilitiesManager);
            Container.RegisterNamedInitializationMapping<ILogService, NamedLogService>();
            // ConfigureWorkflowInfrastructure
            var adapter = new DependencyInjectionContainerAdapter(Container);
            ServiceInfrastructureHelper.RegisterBackgroundTasksService<BackgroundTasksLogService>(adapter);
            ServiceInfrastructureHelper.RegisterWorkflowInfrastructure(adapter);
            // ConfigureTranslationInfrastructure (the launcher's resources; App.config names others for the launcher tests)
            TranslationManager = new TranslationManager(LocalizationHelper.CreateTranslationProvider(new[] { "Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher" }),
                new Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization.EnumLocalizationKeyProvider());
            Container.RegisterSingletonInstance(TranslationManager);
            Container.RegisterExternallyControlledInstance((ITranslationProvider)TranslationManager);
            // ConfigureUiInfrastructure
            Container.RegisterSingletonInstance<IDispatcher>(new DispatcherAdapter(Dispatcher.CurrentDispatcher));
            // ConfigurePlatfromTasks
            Container.RegisterSingleton<Platform.Tasks.Infrastructure.IContainer, Connectors.Platform.Tasks.Container>();
            var section = (TasksConfigurationSection)ConfigurationManager.GetSection("TasksConfiguration");
            section.EmulateDeviceServices = emulateDeviceServices;
            try
            {
                new ContainerConfigurator().Configure(new Connectors.Platform.Tasks.ContainerRegistration(Container));
            }
            finally
            {
                section.EmulateDeviceServices = false;
            }
            // ConfigurePlatfromUserInterface: 004's window services are WPF, used only by the 006 controllers replaced below.
            // ConfigureApplicationServices
            Container.RegisterSingleton<DMFirmwareUpgradeApp.ApplicationServices.Infrastructure.IContainer, Connectors.ApplicationServices.Infrastructure.Container>();
            new DMFirmwareUpgradeApp.ApplicationServices.ContainerConfigurator().Configure(
                new WithoutToolsService(new Connectors.ApplicationServices.Infrastructure.ContainerRegistration(Container)));
            // ConfigureUserInterface: the lines of 006's ContainerConfigurator whose classes need no WPF.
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
            ui.RegisterSingleton<IApplicationEventBus, ApplicationEventBus>();
            ui.RegisterSingleton<IMainScreenStructurer, MainScreenStructurer>();

            // What cannot run here
            Container.RegisterSingletonInstance<IToolsService>(WpfBound<IToolsService>());
            Container.RegisterSingletonInstance<IEquipmentInventoryViewModel>(WpfBound<IEquipmentInventoryViewModel>());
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

        public IDependencyInjectionContainer Container { get; }

        public IInventoryServiceUserSettings UserSettings { get; }

        public ITranslationManager TranslationManager { get; }

        public User User { get; } = new User();

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public void Dispose()
        {
            Container.Dispose();
            _logFacilitiesManager.Dispose();
        }

        private static T WpfBound<T>()
        {
            return (T)new WpfBoundProxy(typeof(T)).GetTransparentProxy();
        }

        /// <summary>
        /// Answers every call with its return type's default: nothing here shows it or calls it.
        /// </summary>
        private sealed class WpfBoundProxy : RealProxy
        {
            public WpfBoundProxy(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                return new ReturnMessage(type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null, null, 0, call.LogicalCallContext, call);
            }
        }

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
                if (typeof(TFrom) != typeof(IToolsService)) _registration.RegisterSingleton<TFrom, TTo>();
            }
        }

        private sealed class UnchangedNames : ICategoryNameAdjuster
        {
            public string AdjustCategoryName(string categoryName)
            {
                return categoryName;
            }
        }
    }
}
