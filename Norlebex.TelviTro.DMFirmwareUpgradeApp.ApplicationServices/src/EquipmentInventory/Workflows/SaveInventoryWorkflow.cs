/*
 * Saves an inventory to its associated file. It asks the user for a file instead when a new file
 * is forced or when no file is associated yet. If the user cancels that choice, Canceled is
 * returned and nothing is written. On success the target becomes the last opened inventory, and
 * the result carries the inventory re-associated with that file, so a first save or a save-as
 * switches the association.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using System.IO;
    using General.Core.Logging;
    using General.Presentation.Workflows;

    public class SaveInventoryWorkflow : WorkflowBase<SaveInventoryWorkflowResult>, ISaveInventoryWorkflow
    {
        private readonly ISaveInventoryWorkflowController _controller;
        private readonly IInventoryServiceUserSettings _userSettings;
        private IInventoryRepository _repository;
        private InventoryFileAssociation _inventory;
        private bool _forceNewFile;

        public SaveInventoryWorkflow(
            ILogService logService,
            IWorkflowRegistrationManagement workflowRegistrationManagement,
            ISaveInventoryWorkflowController controller,
            IInventoryServiceUserSettings userSettings)
            : base(logService, workflowRegistrationManagement)
        {
            _controller = controller;
            _userSettings = userSettings;
        }

        public ISaveInventoryWorkflow Initialize(IInventoryRepository repository, InventoryFileAssociation inventory, bool forceNewFile)
        {
            _repository = repository;
            _inventory = inventory;
            _forceNewFile = forceNewFile;

            SetAsInitialized();

            return this;
        }

        protected override SaveInventoryWorkflowResult RunInternal()
        {
            var targetFile = DecideTargetFile();

            if (targetFile != null)
            {
                _repository.SaveInventory(_inventory.Inventory, targetFile);
                _userSettings.LastOpenedInventory = targetFile;
                // The result carries the association from WithFile, tied to the file just written.
                return SaveInventoryWorkflowResult.Successful(_inventory.WithFile(targetFile));
            }

            return SaveInventoryWorkflowResult.Canceled();
        }

        private FileInfo DecideTargetFile()
        {
            if (_forceNewFile || _inventory.IsAssociatedToFile == false)
            {
                // A forced save proposes the current file name as the default; an unassociated
                // inventory gets an empty default. For example, a forced save of an inventory tied
                // to "a.xls" proposes "a.xls".
                string defaultFileName = _inventory.IsAssociatedToFile ? _inventory.AssociatedFile.Name : "";
                return _controller.AskForDestinationFile(defaultFileName);
            }
            return _inventory.AssociatedFile;
        }
    }
}
