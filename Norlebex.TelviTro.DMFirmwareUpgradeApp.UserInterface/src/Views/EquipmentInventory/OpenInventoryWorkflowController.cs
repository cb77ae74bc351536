/*
 * Supplies the user-facing steps of opening an inventory. It asks for an Excel file through the
 * file dialog service and reports unreadable or wrongly formatted files in translated error boxes.
 * All dependencies arrive through the constructor and are held unchanged.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using System.IO;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// More detailed user interface for the workflow of opening an inventory
    /// </summary>
    public class OpenInventoryWorkflowController : IOpenInventoryWorkflowController
    {
        /// <summary>
        /// Shared with SaveInventoryWorkflowController, so open and save offer the same .xls and
        /// .xlsx choices.
        /// </summary>
        public const string FileFilter = "Excel Documents|*.xls;*.xlsx";

        private readonly IFileDialogService _fileDialogService;
        private readonly IDialogWindowService _dialogService;
        private readonly ITranslationManager _translationManager;

        public OpenInventoryWorkflowController(
            IFileDialogService fileDialogService, 
            IDialogWindowService dialogService,
            ITranslationManager translationManager)
        {
            _fileDialogService = fileDialogService;
            _dialogService = dialogService;
            _translationManager = translationManager;
        }

        public FileInfo AskForInventoryFile()
        {
            // Returns whatever the dialog service returns. Per IFileDialogService, that is null
            // when the user cancels, and callers must handle that case.
            return _fileDialogService.ShowOpenFileDialog(".xlsx", FileFilter);
        }

        public void ShowFileNotReadableError()
        {
            ShowError(_translationManager.Translate(@"DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory.OpenInventoryWorkflowController.FileNotReadable")
                                         .ToString());
        }

        public void ShowFileFormatError()
        {
            ShowError(_translationManager.Translate(@"DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory.OpenInventoryWorkflowController.FormatMismatch")
                                         .ToString());
        }

        /// <summary>
        /// Shows a modal error dialog
        /// </summary>
        /// <param name="message"></param>
        private void ShowError(string message)
        {
            // A new message box is created for each error, set to the error style with a single
            // Close button and the translated text as the main instruction.
            var msgBox = _dialogService.CreateMessageBoxWindow();
            msgBox.MessageBoxStyle = MessageBoxStyle.Error;
            msgBox.DialogWindowButtons = DialogWindowButtons.Close;
            msgBox.MainInstruction = message;
            msgBox.Show();
        }
    }
}
