/*
 * Asks the user what to do with unsaved inventory changes and turns the answer into a save result.
 * Yes runs a SaveInventoryWorkflow without forcing a new file, so the associated file is reused
 * when there is one. No reports success with the inventory unchanged, and Cancel reports
 * cancellation. Initialize supplies the repository and inventory and must run before Run.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using General.Core.Logging;
    using General.Presentation.Workflows;

    public class AskSaveChangesWorkflow : WorkflowBase<SaveInventoryWorkflowResult>, IAskSaveChangesWorkflow
    {
        private readonly IWorkflowFactory _workflowFactory;
        private IInventoryRepository _repository;
        private InventoryFileAssociation _inventory;
        private readonly ISavePendingInventoryChangesWorkflowController _controller;

        public AskSaveChangesWorkflow(
            ILogService logService,
            IWorkflowRegistrationManagement workflowRegistrationManagement,
            ISavePendingInventoryChangesWorkflowController controller,
            IWorkflowFactory workflowFactory)
            : base(logService, workflowRegistrationManagement)
        {
            _controller = controller;
            _workflowFactory = workflowFactory;
        }

        public IAskSaveChangesWorkflow Initialize(IInventoryRepository repository, InventoryFileAssociation inventory)
        {
            _repository = repository;
            _inventory = inventory;

            SetAsInitialized();

            return this;
        }

        protected override SaveInventoryWorkflowResult RunInternal()
        {
            switch (_controller.AskSaveUnsavedChanges())
            {
                case UserResponse.Yes:
                    return _workflowFactory
                        .CreateWorkflow<SaveInventoryWorkflow>()
                        .Initialize(_repository, _inventory, forceNewFile: false)
                        .Run();
                case UserResponse.No:
                    // Success here means the caller may go on, although nothing was written.
                    return SaveInventoryWorkflowResult.Successful(_inventory);
                case UserResponse.Cancel:
                    return SaveInventoryWorkflowResult.Canceled();
                default:
                    // Any response other than the three handled values is treated as a programming
                    // error.
                    throw new System.InvalidOperationException("Invalid user response");
            }
        }
    }
}
