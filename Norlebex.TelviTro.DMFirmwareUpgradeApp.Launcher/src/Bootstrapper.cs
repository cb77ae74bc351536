/*
 * Starts the application: it builds logging from the application configuration file, creates one
 * dependency injection container and registers the shared infrastructure in it. It then lets each
 * layer's ContainerConfigurator add its own registrations, resolves the WPF App and shell window,
 * and runs the message loop. Every layer reaches the same container through a small Connectors
 * Container class bound to that layer's IContainer interface. The log manager and the user
 * settings object are created outside the container and registered into it as instances, so the
 * objects the application uses are the ones Run later disposes and saves.
 */
using System;
using System.Configuration;
using System.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.ApplicationServices.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.Tasks;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.UserInterface;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.UiFramework.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.UserInterface.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Container;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Logging;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;
using Norlebex.TelviTro.Platform.UserInterface;
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using Norlebex.General.Core;
using Norlebex.General.IoC;
using Norlebex.General.Logging;
using Norlebex.General.Logging.Config;
using Norlebex.General.Logging.Infrastructure;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.Infrastructure;
using Norlebex.General.Presentation.Localization;
using Norlebex.General.Presentation.Threading;
using IContainer = Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure.IContainer;
using IDependencyInjectionContainer = Norlebex.General.IoC.IDependencyInjectionContainer;
using IInventoryServiceUserSettings = Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.IInventoryServiceUserSettings;
using ITranslationProvider = Norlebex.General.Presentation.Localization.ITranslationProvider;
using IWindowResourceProvider = Norlebex.TelviTro.Platform.UserInterface.IWindowResourceProvider;
using LogServiceNameAttribute = Norlebex.General.Core.Logging.LogServiceNameAttribute;
using NamedDependencyAttribute = Norlebex.General.Core.NamedDependencyAttribute;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher
{
    /// <summary>
    /// Each Run creates and disposes its own container and log manager. The environment supplies
    /// the log directory, the localization assembly names and the IUserInterfaceEnvironment
    /// instance.
    /// </summary>
    public class Bootstrapper
    {
        private readonly IContainerFactory _containerFactory;
        private readonly InfrastructureEnvironment _infrastructureEnvironment;

        /// <summary>
        /// Both arguments pass through ArgumentNotNull, whose return value is the argument itself
        /// and is stored directly.
        /// </summary>
        public Bootstrapper(
            IContainerFactory containerFactory,
            InfrastructureEnvironment infrastructureEnvironment)
        {
            _containerFactory = containerFactory.ArgumentNotNull("containerFactory");
            _infrastructureEnvironment = infrastructureEnvironment.ArgumentNotNull("infrastructureEnvironment");
        }

        /// <summary>
        /// Passed to LogFacilitiesManager to shorten the log category names it produces.
        /// </summary>
        private class NameAdjuster : ICategoryNameAdjuster
        {
            // Prefixes that are removed for log purposes.
            private static readonly string[] Prefixes = new string[] { "Norlebex.Chinook.", "Norlebex.TelviTro." };

            /// <summary>
            /// Only the first matching prefix is removed. For example
            /// "Norlebex.TelviTro.Platform.Tasks" becomes "Platform.Tasks", and a name with
            /// neither prefix is returned unchanged.
            /// </summary>
            public string AdjustCategoryName(string categoryName)
            {
                // A null category is logged under the fixed name DMFirmwareUpgradeApp instead of
                // being rejected.
                if (categoryName == null)
                    return "DMFirmwareUpgradeApp";

                // Prefixes are tried in array order, but with these two values at most one can
                // match a given name.
                foreach (var prefix in Prefixes)
                {
                    if (categoryName.StartsWith(prefix))
                        return categoryName.Substring(prefix.Length);
                }

                return categoryName;
            }
        }

        /// <summary>
        /// Logging is created first, so the log manager exists before the container and, because
        /// nested usings dispose in reverse order, is disposed after it. userSettings.Save runs
        /// only when the message loop returns normally. An exception from configuration or from the
        /// app skips the save, though both usings still dispose.
        /// </summary>
        public void Run()
        {
            using (var logFacilitiesManager = CreateLogging())
            using (var container = _containerFactory.CreateContainer())
            {
                // The same object is registered below as IInventoryServiceUserSettings, so changes
                // made through that interface are held by the object Save is called on.
                var userSettings = new Configuration.UserSettings();
                
                ConfigureContainer(container, logFacilitiesManager, userSettings);

                CreateAndRunApplication(container);

                userSettings.Save();
            }
        }

        /// <summary>
        /// The LogConfiguration section must exist in the application configuration and be a
        /// LogConfigurationSection. Otherwise the cast or the Configure call throws before any
        /// container exists.
        /// </summary>
        private LogFacilitiesManager CreateLogging()
        {
            var logFacilitiesManager = new LogFacilitiesManager(_infrastructureEnvironment.GetLogDirectory(), new NameAdjuster());
            var logConfigurationSection = (LogConfigurationSection)ConfigurationManager.GetSection("LogConfiguration");
            logConfigurationSection.Configure(logFacilitiesManager);
            return logFacilitiesManager;
        }

        /// <summary>
        /// App and WindowFactory both come from the container, so ConfigureContainer must have run
        /// first. Application.Run shows the window and blocks until shutdown. OnMainWindowClose
        /// makes closing the shell window end the loop even if other windows are still open.
        /// </summary>
        private static void CreateAndRunApplication(IDependencyInjectionContainer container)
        {
            var app = container.Resolve<App>();
            var window = container.Resolve<WindowFactory>().CreateShellWindow();
            app.MainWindow = window;
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;
            app.Run(window);
        }

        /// <summary>
        /// The attribute handlers and the user settings instance are registered before any type
        /// registration. NamedDependencyAttribute selects a registration by the attribute's
        /// InstanceName. For LogServiceNameAttribute the lambda returns ExplicitName and ignores
        /// the type argument. The layer configurators run after the shared infrastructure, in the
        /// order platform tasks, platform user interface, application services, user interface.
        /// </summary>
        private void ConfigureContainer(IDependencyInjectionContainer container, 
            LogFacilitiesManager logFacilitiesManager, Configuration.UserSettings userSettings)
        {
            container.RegisterNamedDependencyAttribute<NamedDependencyAttribute>(a => a.InstanceName);
            container.RegisterTypeBasedDependencyAttribute<LogServiceNameAttribute>((a, t) => a.ExplicitName);
            container.RegisterSingletonInstance<IInventoryServiceUserSettings>(userSettings);

            ConfigureLoggingInfrastructure(container, logFacilitiesManager);
            ConfigureWorkflowInfrastructure(container);
            ConfigureTranslationInfrastructure(container);
            ConfigureUiInfrastructure(container);
            ConfigurePlatfromTasks(container);
            ConfigurePlatfromUserInterface(container);
            ConfigureApplicationServices(container);
            ConfigureUserInterface(container);
        }

        private static void ConfigureUiInfrastructure(IDependencyInjectionContainer container)
        {
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread. Here that
            // is the STA thread from Program.Main, which later runs app.Run, so IDispatcher
            // targets the UI thread. Called from any other thread, it would create a dispatcher
            // for that thread instead.
            container.RegisterSingletonInstance<IDispatcher>(new DispatcherAdapter(System.Windows.Threading.Dispatcher.CurrentDispatcher));
        }

        /// <summary>
        /// Binds this layer's IContainer to a Connectors class that forwards Resolve to the shared
        /// container. The layer's ContainerConfigurator then registers its types through a
        /// ContainerRegistration wrapper around that same container. The platform and user
        /// interface methods below follow the same pattern.
        /// </summary>
        private static void ConfigureApplicationServices(IDependencyInjectionContainer container)
        {
            container.RegisterSingleton<IContainer, Connectors.ApplicationServices.Infrastructure.Container>();
            new Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ContainerConfigurator().Configure(new Connectors.ApplicationServices.Infrastructure.ContainerRegistration(container));
        }
        
        private static void ConfigureWorkflowInfrastructure(IDependencyInjectionContainer container)
        {
            // ServiceInfrastructureHelper takes the Presentation form of the container interface,
            // so the general container is wrapped in the adapter. Registrations still land in the
            // same container.
            var adapter = new DependencyInjectionContainerAdapter(container);
            // Selects BackgroundTasksLogService as the background task log service; it forwards to
            // an ILogService supplied through the NamedLogService mapping.
            ServiceInfrastructureHelper.RegisterBackgroundTasksService<BackgroundTasksLogService>(adapter);
            ServiceInfrastructureHelper.RegisterWorkflowInfrastructure(adapter);
        }
        
        /// <summary>
        /// Besides the usual connector pattern, this method registers the environment given to the
        /// constructor as the IUserInterfaceEnvironment instance. It maps IWindowResourceProvider
        /// with RegisterType rather than as a singleton.
        /// </summary>
        private void ConfigurePlatfromUserInterface(IDependencyInjectionContainer container)
        {
            container.RegisterType<IWindowResourceProvider, WindowResourceProvider>();
            container.RegisterSingleton<Norlebex.TelviTro.Platform.UserInterface.Infrastructure.IContainer, Connectors.Platform.UserInterface.Container>();
            container.RegisterSingletonInstance<IUserInterfaceEnvironment>(_infrastructureEnvironment);
            new Norlebex.TelviTro.Platform.UserInterface.ContainerConfigurator().Configure(new Connectors.Platform.UserInterface.ContainerRegistration(container));
        }

        private static void ConfigurePlatfromTasks(IDependencyInjectionContainer container)
        {
            container.RegisterSingleton<Norlebex.TelviTro.Platform.Tasks.Infrastructure.IContainer, Connectors.Platform.Tasks.Container>();
            new Norlebex.TelviTro.Platform.Tasks.ContainerConfigurator().Configure(new Connectors.Platform.Tasks.ContainerRegistration(container));
        }

        private static void ConfigureUserInterface(IDependencyInjectionContainer container)
        {
            container.RegisterSingleton<Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure.IContainer, Connectors.UserInterface.Infrastructure.Container>();
            new Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.ContainerConfigurator().Configure(new Connectors.UserInterface.Infrastructure.ContainerRegistration(container));
        }

        private void ConfigureTranslationInfrastructure(IDependencyInjectionContainer container)
        {
            // Translations are loaded from the assemblies the environment names, and
            // EnumLocalizationKeyProvider supplies the keys used for enum values.
            var provider = LocalizationHelper.CreateTranslationProvider(_infrastructureEnvironment.GetLocalizationAssemblyNames());
            var translationManager = new TranslationManager(provider, new EnumLocalizationKeyProvider());
            // InstalledUICulture is the language of the installed operating system, not the
            // current user's UI culture, so the start language follows the OS installation.
            translationManager.ChangeLanguage(System.Globalization.CultureInfo.InstalledUICulture);
            container.RegisterSingletonInstance<ITranslationManager>(translationManager);
            // The cast fixes the generic type argument, so the same manager is also registered
            // under ITranslationProvider rather than under TranslationManager.
            container.RegisterExternallyControlledInstance(((ITranslationProvider)translationManager));
        }

        private void ConfigureLoggingInfrastructure(IDependencyInjectionContainer container, LogFacilitiesManager logFacilitiesManager)
        {
            // One log manager object is exposed under four interfaces as externally controlled
            // instances. It is disposed by the using in Run, after the container.
            container.RegisterExternallyControlledInstance<ILogFacilitiesManager>(logFacilitiesManager);
            container.RegisterExternallyControlledInstance<IGlobalLogConfiguration>(logFacilitiesManager);
            container.RegisterExternallyControlledInstance<ILogFolderProvider>(logFacilitiesManager);
            container.RegisterExternallyControlledInstance<ILogFacilitiesManagerConfiguration>(logFacilitiesManager);
            // Each ILogService request yields a NamedLogService, which implements
            // INamedInitialization and receives its writer name through Initialize.
            container.RegisterNamedInitializationMapping<General.Core.Logging.ILogService, NamedLogService>();
        }
    }
}
