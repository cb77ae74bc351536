/*
 * Process entry point that allows only one running instance. A second start asks the running
 * instance to show its window, or shows a message if that fails, and exits. The first instance
 * installs an unhandled exception handler and runs the Bootstrapper while it holds the
 * registration.
 */
using System;
using System.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Container;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface;
using Norlebex.General.Core.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher
{
    public static class Program
    {
        private const string DmFirmwareUpgradeGuid = "{45E11F39-C7E3-4D26-A51F-4FBB65E25C28}";

        [STAThread]
        private static void Main()
        {
            // The identifier is the key shared by all instances; registration fails when another
            // instance already holds it.
            if (!SingleInstance.TryRegisterSingleInstance(DmFirmwareUpgradeGuid, out SingleInstance singleInstance))
            {
                if (ApplicationWindow.SendShowApplicationWindow()) return;
                MessageBox.Show("Another instance is already running.");
                return;
            }

            // The registration is disposed only after Bootstrapper.Run returns.
            using (singleInstance)
            {
                // The handler only shows the message and stack trace; it cannot stop the process
                // from terminating.
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                new Bootstrapper(new ContainerFactory(), InfrastructureEnvironment.Load()).Run();
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception exception)
                MessageBox.Show(exception.Message + exception.StackTrace);
        }
    }
}
