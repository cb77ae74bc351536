/*
 * Resolves the application's runtime paths and names. Load finds the directory that holds the
 * launcher assembly and passes it to the private constructor. The constructor reads the
 * ApplicationConfiguration section from the application config file and expands the data directory
 * path once. The base and data directories are fixed at construction. The name, the version and
 * the localization assembly list are read from the section on each access.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration
{

    /// <summary>
    /// The UserInterface environment from the container in the application.
    /// </summary>
    public class InfrastructureEnvironment : IInfrastructureEnvironment, IUserInterfaceEnvironment
    {
        private readonly ApplicationConfiguration _applicationConfiguration;

        private InfrastructureEnvironment(string baseDirectory)
        {
            BaseDirectory = baseDirectory;

            _applicationConfiguration = (ApplicationConfiguration)ConfigurationManager.GetSection("ApplicationConfiguration");

            // determine main application data directory
            string commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Only the exact, case-sensitive %COMMONAPPDATA% token is expanded, so
            // "%COMMONAPPDATA%\Brand\App" becomes that folder followed by \Brand\App, and any
            // other token stays as literal text.
            BrandApplicationDataDirectory = _applicationConfiguration.DataDirectoryPath.Replace("%COMMONAPPDATA%", commonAppDataFolder);
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public static InfrastructureEnvironment Load()
        {
            // Directory from which application is startet (also holding the executable file).
            string baseDirectory = Path.GetDirectoryName(new Uri(typeof(InfrastructureEnvironment).Assembly.CodeBase).LocalPath);
            // Path.GetDirectoryName returns null for a root path, which leaves no usable base
            // directory.
            if (baseDirectory == null)
            {
                throw new InvalidOperationException("Assembly seems not to be located in any valid path");
            }

            return new InfrastructureEnvironment(baseDirectory);
        }

        public  string ApplicationName
        {
            get { return _applicationConfiguration.ApplicationName; }
        }

        public  string ApplicationVersion
        {
            get { return _applicationConfiguration.ApplicationVersion; }
        }

        public string BrandApplicationDataDirectory { get; private set; }

        public string BaseDirectory { get; private set; }

        public string GetLogDirectory()
        {
            // For example, a data directory of D gives logs under D\Log.
            return Path.Combine(BrandApplicationDataDirectory, Constants.LogDirectory);
        }

        public string[] GetLocalizationAssemblyNames()
        {
            // For example, "A;B;;C" yields A, B and C: empty entries are dropped, but whitespace
            // around a name is kept.
            return _applicationConfiguration.LocalizationResourceAssemblyNames.Split(new [] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
