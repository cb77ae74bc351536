/*
 * DM flavour of the upgrade wizard: it reuses the shared engine with the DM stage factory and
 * wraps each run in a screen created by its controller.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;
using Norlebex.Chinook.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm
{
	public class UpgradeDmDeviceWorkflow : UpgradeWorkflowEngine, IUpgradeDmDeviceWorkflow
	{
		#region Construction

		public UpgradeDmDeviceWorkflow([LogServiceName] ILogService logService, IWorkflowWithBackgroundTaskContext engineContext,
		                               IUpgradeDmDeviceWorkflowController controller, IUpgradeDmDeviceStageFactory stageFactory,
		                               IDeviceFirmwareService deviceFirmwareService)
			: base(logService, engineContext, stageFactory, deviceFirmwareService)
		{
			m_Controller = controller;
		}

		public void Initialize()
		{
			// Only records initialization through the base class; no other setup is done here.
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

		private readonly IUpgradeDmDeviceWorkflowController m_Controller;
	}
}
