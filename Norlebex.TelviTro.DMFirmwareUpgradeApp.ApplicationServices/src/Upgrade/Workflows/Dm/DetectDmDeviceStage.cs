/*
 * Workflow stage that finds a DM device and chooses the next stage. A null detection result aborts
 * the workflow. A found device is stored on the context and checked for obsolescence before the
 * workflow moves to firmware selection. A DetectDeviceException is logged and routed to the
 * failure display along with its reason.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm
{
	public class DetectDmDeviceStage : IEngineStage
	{
		#region Construction

		public DetectDmDeviceStage(IDetectDmDeviceService detectService, [LogServiceName] ILogService logService)
		{
			m_DetectService = Guard.ArgumentNotNull(detectService, "detectService");
			m_LogService = Guard.ArgumentNotNull(logService, "logService");
		}

		#endregion

		#region IEngineStage Members

		public IEngineStageResult Process(IEngineContext context)
		{
			try
			{
				// The first callback lets detection poll for a user cancel. The second marks the
				// relay as detected in the shared detect info.
				var device = m_DetectService.DetectDevice(context, () => context.IsCancelDetectionRequested,
				                                          () => context.IsRelayDetected = true);
				if (device == null)
				{
					return context.FinishWorkflow(WorkflowResult.Aborted);
				}
				context.Device = device;

				// Runs after Device is assigned, because it reads context.Device.
				context.AssessRogerUpgraderObsolescence(context.Device);

				return context.MoveToStage(EngineStage.SelectFirmware);
			}
			catch (DetectDeviceException ex)
			{
				m_LogService.Warn("DetectDmDevice failed", ex);
				context.FailureReason = ex.Reason;
				return context.MoveToStage(EngineStage.DisplayFailure);
			}
		}

		#endregion

		private readonly IDetectDmDeviceService m_DetectService;
		private readonly ILogService m_LogService;
	}
}
