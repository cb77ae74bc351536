/*
 * Checks start-up behavior and the main screen through the headless host. One test covers the
 * guard that refuses to start while a process named FM4_Prog runs; the other covers the tabs,
 * menus, overview, help-tab language switch and about dialog built by the host's main screen
 * structurer. Tests act through view model commands and properties and read User.Seen for any
 * dialog that was raised.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Norlebex.General.Presentation.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal;
using Norlebex.TelviTro.Tests.Devices;
using Xunit;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// The FM Successware guard (its ViewController runs at start), the overview, the help tab's
    /// language and the menus, from the main screen the structurer builds.
    /// </summary>
    [Collection("Jobs")]
    public class StartupJobsTests
    {
        [Fact]
        public void StartIsRefusedWhileFmSuccesswareRunsAndTheUserCancels()
        {
            using (var host = new JobsHost())
            {
                // With no such process running, the check passes without asking the user, so Seen
                // stays empty.
                Assert.True(host.Resolve<IFmSuccesswareService>().CheckFmSuccesswareRunning());
                Assert.Empty(host.User.Seen);

                // A random folder under temp holds a copy of /bin/sleep named FM4_Prog, so
                // starting it with 60 gives a process of that name for 60 seconds.
                var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                var program = Path.Combine(folder.FullName, "FM4_Prog");
                File.Copy("/bin/sleep", program);
                using (var fm4Prog = Process.Start(program, "60"))
                {
                    try
                    {
                        // The new process may not be listed right after Start, so the test waits
                        // until it is.
                        DeviceJobsHost.WaitFor(() => Process.GetProcessesByName("FM4_Prog").Any());
                        // User's default FmSuccessware answer is Cancel, so the check now reports
                        // false.
                        Assert.False(host.Resolve<IFmSuccesswareService>().CheckFmSuccesswareRunning());
                    }
                    finally
                    {
                        // The process is killed and the folder deleted recursively even when an
                        // assertion fails.
                        fm4Prog.Kill();
                        folder.Delete(true);
                    }
                }
                // Only the second check asked the user.
                Assert.Equal(new[] { "FmSuccessware" }, host.User.Seen);
            }
        }

        [Fact]
        public void MenusSwitchTabsOverviewSplitsDevicesAndHelpChangesTheLanguage()
        {
            using (var host = new JobsHost())
            {
                var content = host.Resolve<IMainScreenStructurer>().GetMainContentViewModel();
                var fileMenu = host.Resolve<IFileMenuViewModel>();
                var helpMenu = host.Resolve<IHelpMenuViewModel>();
                // The help tab is the active tab at start.
                Assert.IsType<HelpViewModel>(content.ActiveTab.ViewModel);
                Assert.Equal(new[] { "Compatibility", "Read Data", "Overview", "Upgrade" }, content.FirmwareTabs.Select(t => t.TabName));
                // Same reference: the file menu exposes the read data service's own command.
                Assert.Same(host.Resolve<IReadDataService>().InitiateReadDataFromUsbDeviceWorkflowCommand, fileMenu.ReadDataFromUsbDeviceCommand);

                // This file menu command switches the active tab to the overview, as the next line
                // asserts.
                fileMenu.ShowCompatibilityGuideCommand.Execute(null);
                var overview = Assert.IsType<OverviewViewModel>(content.ActiveTab.ViewModel);
                overview.SelectedVersion = PrimaryInspiroVersionEnum.V22Older;
                Assert.Contains(overview.CompatibleDevices, d => d.Device == DeviceEnum.Inspiro);
                Assert.Contains(overview.NotCompatibleDevices, d => d.Device == DeviceEnum.RogerTouchscreenMic);
                // For this version, the two lists together hold 21 entries.
                Assert.Equal(21, overview.CompatibleDevices.Count + overview.NotCompatibleDevices.Count);

                helpMenu.ShowHelpTabCommand.Execute(null);
                var help = Assert.IsType<HelpViewModel>(content.ActiveTab.ViewModel);
                // Saved so that ChangeLanguage can restore it after the German and French checks.
                var language = host.TranslationManager.Language;
                help.Language = help.AvailableLanguages.Single(l => l.Name == "de-DE");
                // The read data tab's title follows the language picked in the help tab, without
                // rebuilding the tabs.
                Assert.Equal("Daten lesen", content.FirmwareTabs[1].ViewModel.Title);
                Assert.Equal("Mehrere Geräte erkannt.", host.TranslationManager.TranslateEnum(WorkflowFailures.MultipleDevicesDetected, EnumTranslationType.Default, null));
                help.Language = help.AvailableLanguages.Single(l => l.Name == "fr-FR");
                Assert.Equal(new CultureInfo("fr-FR"), host.TranslationManager.Language);
                Assert.Equal("Lire les données", content.FirmwareTabs[1].ViewModel.Title);
                Assert.Equal("Plusieurs appareils détectés.", host.TranslationManager.TranslateEnum(WorkflowFailures.MultipleDevicesDetected, EnumTranslationType.Default, null));
                host.TranslationManager.ChangeLanguage(language);
                // Exactly one tab is selected across the three groups after all the switching.
                Assert.Equal(1, content.DatabaseTabs.Concat(content.FirmwareTabs).Concat(content.HelpTabs).Count(t => t.IsSelected));

                helpMenu.ShowAboutDialogCommand.Execute(null);
                // The about command reaches User.ShowAboutView, which records the only question in
                // this test.
                Assert.Equal(new[] { "About" }, host.User.Seen);
            }
        }
    }
}
