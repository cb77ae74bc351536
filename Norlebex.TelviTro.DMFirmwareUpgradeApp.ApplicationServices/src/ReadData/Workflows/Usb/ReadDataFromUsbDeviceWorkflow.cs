/*
 * Read-data workflow for USB devices, built on ReadDataWorkflowEngine with the USB stage factory
 * supplying its stages. Initialize stores the mode that Mode reports and marks the workflow as
 * initialized through the base class. RunInternal opens the controller's screen and runs the
 * engine inside it.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.Chinook.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    public class ReadDataFromUsbDeviceWorkflow : ReadDataWorkflowEngine, IReadDataFromUsbDeviceWorkflow
    {
        private readonly IReadDataFromUsbDeviceWorkflowController _controller;

        private ReadDataWorkflowMode _mode;

        public override ReadDataWorkflowMode Mode => _mode;


        public ReadDataFromUsbDeviceWorkflow(
            [LogServiceName(typeof(ReadDataFromUsbDeviceWorkflow))] ILogService logService,
            IWorkflowWithBackgroundTaskContext workflowRegistrationManagement,
            IReadDataFromUsbDeviceWorkflowController controller,
            IReadDataFromUsbDeviceStageFactory stageFactory,
            IToolsService toolsService,
            IDeviceFirmwareService deviceFirmwareService
            ) 
            : base(logService, 
                  workflowRegistrationManagement,
                  stageFactory,
                  toolsService,
                  deviceFirmwareService)
        {
            // Only the controller is checked here; the other dependencies go to the base
            // constructor without a check in this class.
            _controller = Guard.ArgumentNotNull(controller, "controller");
        }

        public void Initialize(ReadDataWorkflowMode mode)
        {
            this._mode = mode;
            SetAsInitialized();
        }


        protected override ReadDataWorkflowResult RunInternal()
        {
            // The using disposes the screen when RunEngine returns or throws, so the screen stays
            // open only for the engine run.
            using (_controller.CreateScreen(this))
            {
                return this.RunEngine();
            }
        }

    }
}
