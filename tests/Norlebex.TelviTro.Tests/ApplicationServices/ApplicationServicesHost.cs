using System;
using System.Windows.Threading;
using Norlebex.General.Core.Logging;
using Norlebex.General.IoC;
using Norlebex.General.Logging.LogWriters;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.Threading;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    /// <summary>
    /// The application services composed by their own ContainerConfigurator on the GUI dispatcher of
    /// the test thread, with a silent log and without the WPF-bound tools service (no WPF under Mono).
    /// </summary>
    internal class ApplicationServicesHost : IContainer, IContainerRegistration
    {
        public readonly IDependencyInjectionContainer Container = DependencyInjectionContainerFactory.CreateDependencyInjectionContainer();

        public ApplicationServicesHost()
        {
            var log = new SilentLog();
            Container.RegisterSingletonInstance<ILogService>(log);
            Container.RegisterSingletonInstance<IBackgroundTasksLogService>(log);
            Container.RegisterSingletonInstance<IDispatcher>(new DispatcherAdapter(Dispatcher.CurrentDispatcher));
            Container.RegisterSingleton<IBackgroundTasksService, BackgroundTasksService>();
            Container.RegisterSingletonInstance<IContainer>(this);
            new ContainerConfigurator().Configure(this);
        }

        public T Resolve<T>() { return Container.Resolve<T>(); }
        public void RegisterType<TFrom, TTo>() where TTo : TFrom { Container.RegisterType<TFrom, TTo>(); }
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            if (typeof(TFrom) != typeof(IToolsService)) Container.RegisterSingleton<TFrom, TTo>();
        }

        private class SilentLog : ILogService, IBackgroundTasksLogService
        {
            public LogSeverity Severity { get { return default(LogSeverity); } }
            public bool IsDebug { get { return false; } }
            public bool IsInfo { get { return false; } }
            public bool IsWarning { get { return false; } }
            public bool IsError { get { return false; } }
            public bool IsFatal { get { return false; } }
            public ILogWriter LogWriter { get { return null; } }
            public string Category { get { return "Tests"; } }
            public void Debug(object message) { }
            public void Info(object message) { }
            public void Warn(object message) { }
            public void Error(object message) { }
            public void Fatal(object message) { }
            public void Debug(object message, Exception exception) { }
            public void Info(object message, Exception exception) { }
            public void Warn(object message, Exception exception) { }
            public void Error(object message, Exception exception) { }
            public void Fatal(object message, Exception exception) { }
            public void DebugFormat(string format, params object[] args) { }
            public void InfoFormat(string format, params object[] args) { }
            public void WarnFormat(string format, params object[] args) { }
            public void ErrorFormat(string format, params object[] args) { }
            public void FatalFormat(string format, params object[] args) { }
        }
    }
}
