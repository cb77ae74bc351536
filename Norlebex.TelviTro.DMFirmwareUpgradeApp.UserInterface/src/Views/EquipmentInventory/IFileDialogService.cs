using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// Service interface to open system dialogs to get paths for opening or creating files
    /// </summary>
    public interface IFileDialogService
    {
        /// <summary>
        /// Shows an 'Open' dialog on which the user can pick a file of the provided type
        /// </summary>
        /// <param name="defaultExtension">Default extension for this file (e.g. ".xlsx")</param>
        /// <param name="filter">File filter in form e.g. "Excel Documents|*.xls;*.xlsx"</param>
        /// <returns>A file descriptor for the picked file, or null if the user cancels the dialog</returns>
        FileInfo ShowOpenFileDialog(string defaultExtension, string filter);

        /// <summary>
        /// Shows a 'Save' dialog on which the user can select a path for a new file of the provided type
        /// </summary>
        /// <param name="defaultExtension">Default extension for this file (e.g. ".xlsx")</param>
        /// <param name="defaultFileName">Default file name that will be suggested to the user</param>
        /// <param name="filter">File filter in form e.g. "Excel Documents|*.xls;*.xlsx"</param>
        /// <returns>A file descriptor for the new file, or null if the user cancels the dialog</returns>
        FileInfo ShowSaveFileDialog(string defaultExtension, string defaultFileName, string filter);
    }
}
