/*
 * Asks whether pending inventory changes should be saved, in a modal warning box with Yes, No and
 * Cancel buttons. The dialog result is translated into a UserResponse for the caller.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// More detailed user interface for the workflow of saving an inventory file
    /// </summary>
    public class SavePendingInventoryChangesWorkflowController : ISavePendingInventoryChangesWorkflowController
    {
        private readonly IDialogWindowService _dialogService;
        private readonly ITranslationManager _translationManager;

        public SavePendingInventoryChangesWorkflowController(IDialogWindowService dialogService, ITranslationManager translationManager)
        {
            _dialogService = dialogService;
            _translationManager = translationManager;
        }

        public UserResponse AskSaveUnsavedChanges()
        {
            var msgBox = _dialogService.CreateMessageBoxWindow();
            msgBox.MessageBoxStyle = MessageBoxStyle.Warning;
            msgBox.DialogWindowButtons = DialogWindowButtons.YesNoCancel;
            msgBox.MainInstruction = _translationManager.Translate(@"DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory.SavePendingInventoryChangesWorkflowController.SavePendingChanges").ToString();
            // Only an explicit Yes or No maps through; every other dialog result becomes Cancel.
            switch (msgBox.ShowDialog())
            {
                case DialogWindowResult.No:
                    return UserResponse.No;
                case DialogWindowResult.Yes:
                    return UserResponse.Yes;
                default:
                    return UserResponse.Cancel;
            }
        }
    }
}
