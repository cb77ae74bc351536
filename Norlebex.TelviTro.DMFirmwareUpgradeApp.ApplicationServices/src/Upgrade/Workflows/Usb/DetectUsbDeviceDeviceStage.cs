/*
 * Detection stage for USB devices: it asks the service for all attached devices, aborts the
 * workflow when the result is null or empty, and accepts only a single device. Example: finding
 * two devices sets MultipleDevicesDetected and moves to DisplayFailure. Finding one device stores
 * it, checks it for obsolescence and leads to SelectFirmware.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Collections;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
	public class DetectUsbDeviceDeviceStage : IEngineStage
	{
		#region Construction

		public DetectUsbDeviceDeviceStage(IDetectUsbDeviceService detectService)
		{
			m_DetectService = Guard.ArgumentNotNull(detectService, "detectService");
		}

		#endregion

		#region IEngineStage Members

		public IEngineStageResult Process(IEngineContext context)
		{
			var devices = m_DetectService.DetectDevices(context, () => context.IsCancelDetectionRequested);
			if (devices.IsNullOrEmpty())
			{
				return context.FinishWorkflow(WorkflowResult.Aborted);
			}

			if (devices.Count > 1)
			{
				context.FailureReason = WorkflowFailures.MultipleDevicesDetected;
				return context.MoveToStage(EngineStage.DisplayFailure);
			}

			context.Device = devices[0];

			// Must follow the Device assignment, because it reads context.Device.
			context.AssessRogerUpgraderObsolescence(context.Device);

			return context.MoveToStage(EngineStage.SelectFirmware);
		}

		#endregion

		private readonly IDetectUsbDeviceService m_DetectService;
	}
}
