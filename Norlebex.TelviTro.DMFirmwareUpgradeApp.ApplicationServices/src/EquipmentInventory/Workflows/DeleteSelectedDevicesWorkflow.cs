/*
 * Asks the user to confirm before deleting the selected devices from the current inventory. The
 * deletion happens only after confirmation, and the result tells the caller whether it happened.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using General.Core.Logging;
    using General.Presentation.Workflows;

    public class DeleteSelectedDevicesWorkflow : WorkflowBase<WorkflowResult>, IDeleteSelectedDevicesWorkflow
    {
        private readonly IDeleteSelectedDevicesWorkflowController _controller;
        private InventoryFileAssociation _currentInventory;

        public DeleteSelectedDevicesWorkflow(
            ILogService logService,
            IWorkflowRegistrationManagement workflowRegistrationManagement,
            IDeleteSelectedDevicesWorkflowController controller)
            : base(logService, workflowRegistrationManagement)
        {
            _controller = controller;
        }

        public IDeleteSelectedDevicesWorkflow Initialize(InventoryFileAssociation currentInventory)
        {
            _currentInventory = currentInventory;

            SetAsInitialized();

            return this;
        }

        protected override WorkflowResult RunInternal()
        {
            if (_controller.AskReallyDeleteSelectedDevices())
            {
                // This changes only the in-memory inventory; the file stays unchanged until the
                // inventory is saved.
                _currentInventory.Inventory.DeleteSelected();
                return WorkflowResult.Successful;
            }

            return WorkflowResult.Canceled;
        }
    }
}
