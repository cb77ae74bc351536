/*
 * Asks the user where to save a new inventory file, proposing the given name and the same Excel
 * filter used for opening.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// More detailed user interface for the workflow of saving a new inventory file
    /// </summary>
    public class SaveInventoryWorkflowController : ISaveInventoryWorkflowController
    {
        private readonly IFileDialogService _fileDialogService;

        public SaveInventoryWorkflowController(IFileDialogService fileDialogService)
        {
            _fileDialogService = fileDialogService;
        }

        public FileInfo AskForDestinationFile(string suggestedFileName)
        {
            // The default extension is .xls, and the filter still offers both .xls and .xlsx; a
            // null result means the dialog was cancelled.
            return _fileDialogService.ShowSaveFileDialog(".xls", suggestedFileName, OpenInventoryWorkflowController.FileFilter);
        }
    }
}
