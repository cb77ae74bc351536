/*
 * Reads the connected device through a one-shot read-data workflow, over USB or from a DM device
 * depending on the chosen source, and adds the device to the current inventory. If the inventory
 * already holds an item with the same product name and serial number, the device is added again
 * only when the user agrees. Otherwise the existing item is returned instead. A read that does not
 * succeed adds nothing. Initialize supplies the inventory and the source before Run.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    using General.Core.Logging;
    using General.Presentation.Workflows;
    using ReadData.Workflows;
    using ReadData.Workflows.Dm;
    using ReadData.Workflows.Usb;

    /// <summary>
    /// Workflow to read the currently connected device and add it to the current inventory.
    /// </summary>
    public class DetectAndAddDeviceWorkflow : WorkflowBase<DetectDeviceWorkflowResult>, IDetectAndAddDeviceWorkflow
    {
        private readonly IWorkflowFactory _workflowFactory;
        private readonly IDetectAndAddDeviceWorkflowController _controller;
        private InventoryFileAssociation _inventory;
        private DeviceDetectionSource _source;

        public DetectAndAddDeviceWorkflow(
            ILogService logService,
            IWorkflowRegistrationManagement workflowRegistrationManagement,
            IWorkflowFactory workflowFactory,
            IDetectAndAddDeviceWorkflowController controller)
            : base(logService, workflowRegistrationManagement)
        {
            _workflowFactory = workflowFactory;
            _controller = controller;
        }

        public IDetectAndAddDeviceWorkflow Initialize(InventoryFileAssociation currentInventory, DeviceDetectionSource source)
        {
            _inventory = currentInventory;
            _source = source;

            SetAsInitialized();

            return this;
        }

        protected override DetectDeviceWorkflowResult RunInternal()
        {
            var result = RunReadDataWorkflow();

            if (result.Result == WorkflowResult.Successful)
            {
                var deviceData = result.DeviceDataInfo;
                // Duplicates are matched on product name and serial number only.
                var existingDevice = _inventory.Inventory.FindItemWith(
                   deviceData.ProductName, deviceData.SerialNumber);

                // The user is asked only when a match exists. Declining ends the workflow and
                // returns the existing item in the result.
                if (existingDevice != null && ShouldNotAddDuplicate())
                {
                    return DetectDeviceWorkflowResult.DontAddDuplicate(existingDevice);
                }

                // Only product name, serial number, client names and firmware version are taken
                // from the device data.
                return DetectDeviceWorkflowResult.Succesful(
                    _inventory.Inventory.AddNew(
                        deviceData.ProductName,
                        deviceData.SerialNumber,
                        deviceData.ClientName,
                        deviceData.ClientFirstname,
                        deviceData.FirmwareVersion));
            }

            return DetectDeviceWorkflowResult.Canceled;
        }

        private bool ShouldNotAddDuplicate()
        {
            return _controller.AskUserAddDuplicateDevice() == false;
        }

        private ReadDataWorkflowResult RunReadDataWorkflow()
        {
            var readWorkflow = CreateWorkflow();
            readWorkflow.Initialize(ReadDataWorkflowMode.OneShotAndReturnResult);
            return readWorkflow.Run();
        }

        private IReadDataWorkflow CreateWorkflow()
        {
            // Any source other than Usb falls through to the DM read workflow.
            if (_source == DeviceDetectionSource.Usb)
            {
                return _workflowFactory.CreateWorkflow<IReadDataFromUsbDeviceWorkflow>();
            }
            return _workflowFactory.CreateWorkflow<IReadDataFromDmDeviceWorkflow>();
        }
    }
}
