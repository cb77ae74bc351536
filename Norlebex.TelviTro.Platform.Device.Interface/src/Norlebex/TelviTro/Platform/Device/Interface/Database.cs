using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface
{
    /// <summary>
    /// The firmware database that ships with the program: the folder "Database" next to this
    /// assembly. Files are read from it directly; firmware and layout folders are copied to a
    /// temporary folder before use.
    /// </summary>
    public static class Database
    {
        public const string FirmwareExceptionList_FileName = "FirmwareExceptionList.xml";
        public const string CSSFactorySettings_FileName = "CSSFactorySettings.xml";
        public const string LayoutReadAllInformations_FileName = "LayoutReadAllInformations.xml";

        /// <summary>
        /// Folder the database ships in.
        /// </summary>
        public static string Database_Folder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), "Database"); }
        }

        /// <summary>
        /// Folder that ExtractToTemporaryFolder copies into, with the same relative paths.
        /// </summary>
        public static string Database_ExtractFolder
        {
            get { return Path.Combine(Path.GetTempPath(), "Norlebex.TelviTro.Database"); }
        }

        /// <summary>
        /// Opens a database file; throws when it does not exist.
        /// </summary>
        public static Stream GetStream(string fileName, bool writeAccess)
        {
            return new FileStream(Path.Combine(Database_Folder, ToLocalPath(fileName)), FileMode.Open,
                writeAccess ? FileAccess.ReadWrite : FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Copies the database folder relPath ("A/B", forward slashes) with all its content to the
        /// same place under Database_ExtractFolder. A folder the database does not hold copies
        /// nothing.
        /// </summary>
        public static void ExtractToTemporaryFolder(string relPath)
        {
            string localPath = ToLocalPath(relPath);
            CopyFolder(new DirectoryInfo(Path.Combine(Database_Folder, localPath)), Path.Combine(Database_ExtractFolder, localPath));
        }

        public static void DeleteTemporaryFolder()
        {
            if (Directory.Exists(Database_ExtractFolder))
            {
                Directory.Delete(Database_ExtractFolder, true);
            }
        }

        private static string ToLocalPath(string relPath)
        {
            return relPath.Replace('/', Path.DirectorySeparatorChar);
        }

        private static void CopyFolder(DirectoryInfo source, string target)
        {
            if (!source.Exists)
            {
                return;
            }

            Directory.CreateDirectory(target);
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target, file.Name), true);
            }
            foreach (DirectoryInfo folder in source.GetDirectories())
            {
                CopyFolder(folder, Path.Combine(target, folder.Name));
            }
        }
    }
}
