/*
 * Asks the user for an inventory file and loads it through the repository, returning the inventory
 * tied to that file, or null. A missing or cancelled choice returns null without a message.
 * Unreadable or badly formatted files show an error through the controller and also return null.
 * On success the file is stored in user settings as the last opened inventory.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using System.IO;
    using General.Core;
    using General.Core.Logging;
    using General.Presentation.Workflows;

    public class OpenInventoryWorkflow : WorkflowBase<InventoryFileAssociation>, IOpenInventoryWorkflow
    {
        private readonly IOpenInventoryWorkflowController _controller;
        private readonly IInventoryServiceUserSettings _userSettings;
        private IInventoryRepository _repository;

        public OpenInventoryWorkflow(
            ILogService logService,
            IWorkflowRegistrationManagement workflowRegistrationManagement,
            IOpenInventoryWorkflowController openInventoryWorkflowController,
            IInventoryServiceUserSettings userSettings
            )
            : base(logService, workflowRegistrationManagement)
        {
            _controller = openInventoryWorkflowController;
            _userSettings = userSettings;
        }

        public IOpenInventoryWorkflow Initialize(IInventoryRepository repository)
        {
            _repository = repository;

            SetAsInitialized();

            return this;
        }

        protected override InventoryFileAssociation RunInternal()
        {
            // Initialize must have supplied a repository before Run.
            Guard.ValueNotNull(_repository);

            var fileToBeOpened = _controller.AskForInventoryFile();

            if (fileToBeOpened == null || fileToBeOpened.Exists == false)
            {
                return null;
            }

            return OpenInventory(fileToBeOpened);
        }

        private InventoryFileAssociation OpenInventory(FileInfo file)
        {
            try
            {
                var result = InventoryFileAssociation.CreateWithFile(_repository.LoadInventory(file), file);
                // The setting is stored only after loading succeeds, so a failed open leaves the
                // previous last-opened file in place.
                _userSettings.LastOpenedInventory = result.AssociatedFile;
                return result;
            }
            catch (InventoryFileNotReadableException)
            {
                _controller.ShowFileNotReadableError();
            }
            catch (InventoryFileFormatException)
            {
                _controller.ShowFileFormatError();
            }

            // Only the two inventory exceptions are caught; any other failure during loading
            // propagates to the caller.
            return null;
        }
    }
}
