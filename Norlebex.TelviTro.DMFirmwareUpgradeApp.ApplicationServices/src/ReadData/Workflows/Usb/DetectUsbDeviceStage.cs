/*
 * Detection stage for USB devices. It gives the detect service a predicate that reads the engine's
 * cancel flag, then branches on the number of devices returned.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Collections;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
	public class DetectUsbDeviceStage : IEngineStage
	{
		private readonly IDetectUsbDeviceService _detectService;

		public DetectUsbDeviceStage(IDetectUsbDeviceService detectService)
		{
			_detectService = Guard.ArgumentNotNull(detectService, "detectService");
		}

		public IEngineStageResult Process(IEngineContext context)
		{
			var devices = _detectService.DetectDevices(context, () => context.IsCancelDetectionRequested);

			// A null or empty list ends the workflow as canceled rather than as a failure.
			if (devices.IsNullOrEmpty())
			{
				return context.FinishWorkflow(ReadDataWorkflowResult.Canceled);
			}

			// Example: two devices give Count 2, so DisplayFailure shows MultipleDevicesDetected.
			// Exactly one device is stored as the context's device before moving to ReadData.
			if (devices.Count > 1)
			{
				context.FailureReason = WorkflowFailures.MultipleDevicesDetected;
				return context.MoveToStage(EngineStage.DisplayFailure);
			}

			context.Device = devices[0];
			return context.MoveToStage(EngineStage.ReadData);
		}

		public bool CanContinue(IEngineContext context)
		{
			return false;
		}
	}
}
