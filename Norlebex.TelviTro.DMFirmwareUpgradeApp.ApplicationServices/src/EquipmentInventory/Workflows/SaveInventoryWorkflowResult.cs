/*
 * Pairs a workflow outcome with the inventory-file association that the outcome leaves in force.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using General.Presentation.Workflows;

    public class SaveInventoryWorkflowResult
    {
        private readonly WorkflowResult _result;
        private readonly InventoryFileAssociation _inventoryFileAssociation;

        private SaveInventoryWorkflowResult(WorkflowResult result, InventoryFileAssociation inventoryFileAssociation)
        {
            _result = result;
            _inventoryFileAssociation = inventoryFileAssociation;
        }

        /// <summary>
        /// The association may be unchanged when nothing was written, as when the user declines to
        /// save pending changes.
        /// </summary>
        public static SaveInventoryWorkflowResult Successful(InventoryFileAssociation association)
        {
            return new SaveInventoryWorkflowResult(WorkflowResult.Successful, association);
        }

        public static SaveInventoryWorkflowResult Canceled()
        {
            // A cancelled result carries no association, so InventoryFileAssociation is null after
            // a cancel.
            return new SaveInventoryWorkflowResult(WorkflowResult.Canceled, null);
        }

        public WorkflowResult Result { get { return _result; } }

        public InventoryFileAssociation InventoryFileAssociation { get { return _inventoryFileAssociation; } }
    }
}
