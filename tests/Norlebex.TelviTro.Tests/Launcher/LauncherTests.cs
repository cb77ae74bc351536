/*
 * Tests four launcher pieces separately: the infrastructure environment read from the test
 * assembly's configuration, the enum localization keys, the shipped English resources read through
 * a translation manager, and the named log service writing through a log facilities manager. Each
 * test builds its own objects and shares no state with the others. The logging test is the only
 * one that touches the disk, and it writes into a fresh temporary folder that it deletes again.
 */
using System;
using System.IO;
using Norlebex.General.Core.Logging;
using Norlebex.General.Logging;
using Norlebex.General.Logging.Infrastructure;
using Norlebex.General.Presentation.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Logging;
using Xunit;

namespace Norlebex.TelviTro.Tests.Launcher
{
    public class LauncherTests
    {
        [Fact]
        public void EnvironmentExpandsTheDataDirectoryAndSplitsTheLocalizationNames()
        {
            // Read from this test assembly's config (App.config).
            var environment = InfrastructureEnvironment.Load();

            // The expected directory is built by plain string concatenation with a forward slash,
            // not with Path.Combine, so the comparison depends on the loaded value using exactly
            // "/TestBrand" after the common application data folder.
            var expected = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/TestBrand";
            Assert.Equal(expected, environment.BrandApplicationDataDirectory);
            // The log directory is expected to be a "Log" subfolder of the brand directory, joined
            // with the platform separator.
            Assert.Equal(Path.Combine(expected, "Log"), environment.GetLogDirectory());
            // The configured localization names are expected as two separate entries, kept in
            // their configured order.
            Assert.Equal(new[] { "Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher", "Other" }, environment.GetLocalizationAssemblyNames());
            Assert.Equal("Test App", environment.ApplicationName);
        }

        [Theory]
        [InlineData(EnumTranslationType.Default, null, "Enums.UserInterface.Common.Windows.DialogWindowStyle.Wizard")]
        [InlineData(EnumTranslationType.Short, null, "Enums.UserInterface.Common.Windows.DialogWindowStyle.Wizard.Short")]
        [InlineData(EnumTranslationType.Description, "Alt", "Enums.UserInterface.Common.Windows.DialogWindowStyle_Alt.Wizard.Description")]
        public void EnumKeysDropTheChinookPrefix(EnumTranslationType type, string alternativeMeaning, string expected)
        {
            // Example for the rows: the enum type
            // Norlebex.Chinook.UserInterface.Common.Windows.DialogWindowStyle becomes
            // "Enums.UserInterface.Common.Windows.DialogWindowStyle". The value name follows, then
            // ".Short" or ".Description" for those types, while an alternative meaning such as
            // "Alt" is joined to the type name with an underscore.
            var key = new EnumLocalizationKeyProvider().GetEnumValueLocalizationKey(
                Norlebex.Chinook.UserInterface.Common.Windows.DialogWindowStyle.Wizard, type, alternativeMeaning);

            Assert.Equal(expected, key);
        }

        [Fact]
        public void ShippedEnglishResourcesTranslateTabTitlesAndFailureReasons()
        {
            // The provider only reads the launcher assembly's resources, so both keys below must
            // resolve from that assembly alone.
            var provider = LocalizationHelper.CreateTranslationProvider(new[] { "Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher" });
            var translationManager = new TranslationManager(provider, new EnumLocalizationKeyProvider());

            // Enum translation uses the same key provider as the test above, so this key is
            // "Enums." plus the WorkflowFailures type path and value.
            Assert.Equal("Multiple devices detected.", translationManager.TranslateEnum(WorkflowFailures.MultipleDevicesDetected, EnumTranslationType.Default, null));
            Assert.Equal("Read Data", translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.ReadData.ReadDataView.Header"));
        }

        [Fact]
        public void NamedLogServiceWritesThroughTheLogManagerAboveItsSeverity()
        {
            // A new GUID folder keeps this run's log file apart from any earlier file of the same
            // name.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The log file is read only after this block has disposed the manager.
            using (var logManager = new LogFacilitiesManager(folder, new UnchangedNames()))
            {
                logManager.AddLogFile("test.log");
                var logService = new NamedLogService(logManager);
                // The name given here is expected in square brackets before every message, as the
                // first assertion below checks.
                logService.Initialize("Launcher.Tests");

                logService.InfoFormat("read {0} devices", 2);
                // This Debug message is expected to be below the written severity, so it must not
                // appear in the file.
                logService.Debug("not written");
            }

            var log = File.ReadAllText(Path.Combine(folder, "test.log"));
            // The folder is deleted before the assertions run, so a failing assertion does not
            // leave it behind.
            Directory.Delete(folder, true);
            Assert.Contains("[Launcher.Tests] read 2 devices", log);
            Assert.DoesNotContain("not written", log);
        }

        /// <summary>
        /// Returns each category name as given, so the "[Launcher.Tests]" prefix in the file
        /// matches the name passed to Initialize exactly.
        /// </summary>
        private class UnchangedNames : ICategoryNameAdjuster
        {
            public string AdjustCategoryName(string categoryName) => categoryName;
        }
    }
}
