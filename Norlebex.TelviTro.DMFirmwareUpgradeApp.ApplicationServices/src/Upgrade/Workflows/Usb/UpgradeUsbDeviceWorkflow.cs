/*
 * USB flavour of the upgrade wizard: it runs the shared engine with the USB stage factory inside a
 * screen created by its controller.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;
using Norlebex.Chinook.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
	public class UpgradeUsbDeviceWorkflow : UpgradeWorkflowEngine, IUpgradeUsbDeviceWorkflow
	{
		#region Construction

		public UpgradeUsbDeviceWorkflow([LogServiceName] ILogService logService, IWorkflowWithBackgroundTaskContext engineContext,
		                                IUpgradeUsbDeviceWorkflowController controller, IUpgradeUsbDeviceStageFactory stageFactory,
		                                IDeviceFirmwareService deviceFirmwareService)
			: base(logService, engineContext, stageFactory, deviceFirmwareService)
		{
			m_Controller = controller;
		}

		public void Initialize()
		{
			// Initialization here only records the state in the base class.
			SetAsInitialized();
		}

		#endregion

		#region WorkflowBase Members

		protected override WorkflowResult RunInternal()
		{
			// The screen object is disposed when RunEngine returns or throws, so it exists only
			// for the duration of the run.
			using (m_Controller.CreateScreen(this))
			{
				return RunEngine();
			}
		}

		#endregion

		private readonly IUpgradeUsbDeviceWorkflowController m_Controller;
	}
}
