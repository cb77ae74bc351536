/*
 * Asks the user, in a Yes/No question message box, whether a duplicate device should be added
 * again, and returns the answer as a bool. The main instruction is translated on each call, and a
 * new box is created through the dialog window service every time. Only a Yes result gives true;
 * No or any other closing result gives false.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    ///     Controller for the DetectAndAddDevice workflow.
    /// </summary>
    public class DetectAndAddDeviceWorkflowController : IDetectAndAddDeviceWorkflowController
    {
        private readonly IDialogWindowService _dialogService;
        private readonly ITranslationManager _translationManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DetectAndAddDeviceWorkflowController" /> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="translationManager">The translation manager.</param>
        public DetectAndAddDeviceWorkflowController(IDialogWindowService dialogService, ITranslationManager translationManager)
        {
            // Stored without null checks; a null dependency first fails inside
            // AskUserAddDuplicateDevice.
            _dialogService = dialogService;
            _translationManager = translationManager;
        }

        #region IDetectAndAddDeviceWorkflowController Members

        /// <inheritdoc />
        public bool AskUserAddDuplicateDevice()
        {
            IMessageBoxWindow window = _dialogService.CreateMessageBoxWindow();

            window.MessageBoxStyle = MessageBoxStyle.Question;
            window.DialogWindowButtons = DialogWindowButtons.YesNo;
            window.MainInstruction = _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory.DetectAndAddDeviceWorkflowController.AddAgain").ToString();

            // Blocks until the box closes; true only when the result equals
            // DialogWindowResult.Yes.
            return window.ShowDialog() == DialogWindowResult.Yes;
        }
        #endregion
    }
}
