/*
 * Carries the outcome of detecting and adding a device: a plain cancel, a declined duplicate with
 * the existing item, or success with the new item. A plain cancel and a declined duplicate both
 * report Canceled, so only a non-null ExistingItem tells them apart.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using General.Core;
    using General.Presentation.Workflows;

    public class DetectDeviceWorkflowResult
    {
        private readonly WorkflowResult _result;
        private readonly IEditableInventoryItem _newItem;
        private readonly IEditableInventoryItem _existingItem;

        private DetectDeviceWorkflowResult(WorkflowResult result, IEditableInventoryItem newItem, IEditableInventoryItem existingItem)
        {
            _result = result;
            _newItem = newItem;
            _existingItem = existingItem;
        }

        /// <summary>
        /// One shared instance serves every plain cancel, and its ExistingItem is null.
        /// </summary>
        public static DetectDeviceWorkflowResult Canceled = new DetectDeviceWorkflowResult(WorkflowResult.Canceled, null, null);

        public static DetectDeviceWorkflowResult DontAddDuplicate(IEditableInventoryItem existingItem)
        {
            return new DetectDeviceWorkflowResult(WorkflowResult.Canceled, null, existingItem);
        }

        public static DetectDeviceWorkflowResult Succesful(IEditableInventoryItem newItem)
        {
            return new DetectDeviceWorkflowResult(WorkflowResult.Successful, newItem, null);
        }

        public WorkflowResult Result => _result;

        public IEditableInventoryItem NewItem
        {
            get
            {
                // NewItem may be read only after success, and ExistingItem only after a cancel.
                // The guards check this.
                Guard.AssertIsTrue(_result == WorkflowResult.Successful);
                return _newItem;
            }
        }

        public IEditableInventoryItem ExistingItem
        {
            get
            {
                Guard.AssertIsTrue(_result == WorkflowResult.Canceled);
                return _existingItem;
            }
        }
    }
}
