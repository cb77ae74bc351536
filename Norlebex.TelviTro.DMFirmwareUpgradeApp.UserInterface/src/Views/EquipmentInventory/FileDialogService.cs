/*
 * Implements IFileDialogService with the Win32 open and save dialogs, turning the user's choice
 * into a FileInfo, or null when the dialog is not confirmed.
 */
using System.IO;
using Microsoft.Win32;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    internal class FileDialogService : IFileDialogService
    {
        public FileInfo ShowOpenFileDialog(string defaultExtension, string filter)
        {
            return GetResult(new OpenFileDialog
                             {
                                 DefaultExt = defaultExtension,
                                 Filter = filter
                             });
        }

        public FileInfo ShowSaveFileDialog(string defaultExtension, string defaultFileName, string filter)
        {
            // The save dialog asks the user before overwriting an existing file.
            return GetResult(new SaveFileDialog
                             {
                                 DefaultExt = defaultExtension,
                                 FileName = defaultFileName,
                                 Filter = filter,
                                 OverwritePrompt = true,
                             });
        }

        private static FileInfo GetResult(FileDialog dialog)
        {
            // ShowDialog returns a nullable bool, and both false and null count as cancelled.
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            return new FileInfo(dialog.FileName);
        }
    }
}
