/*
 * Detection stage of the DM read-data workflow: it waits for a DM device through the detect
 * service, then chooses the next stage from the outcome.
 */
using Norlebex.General.Core.Logging;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    public class DetectDmDeviceStage : IEngineStage
    {
        private readonly IDetectDmDeviceService _detectService;
        private readonly ILogService _logService;

        public DetectDmDeviceStage(IDetectDmDeviceService detectService,
                                    [LogServiceName(typeof(DetectDmDeviceStage))] ILogService logService)
        {
            _detectService = Guard.ArgumentNotNull(detectService, nameof(detectService));
            _logService = Guard.ArgumentNotNull(logService, nameof(logService));
        }

        public IEngineStageResult Process(IEngineContext context)
        {
            try
            {
                // The cancel delegate reads IsCancelDetectionRequested each time the service calls
                // it. The relay callback does nothing except set IsRelayDetected on the context.
                var dmDevice = _detectService.DetectDevice(context, () => context.IsCancelDetectionRequested, () => { context.IsRelayDetected = true; });
                if (dmDevice == null)
                {
                    // A null device is treated as a cancelled detection, so the workflow ends as
                    // Canceled instead of showing a failure.
                    return context.FinishWorkflow(ReadDataWorkflowResult.Canceled);
                }

                context.Device = dmDevice;
                return context.MoveToStage(EngineStage.ReadData);
            }
            catch (DetectDeviceException ex)
            {
                // A detection error does not end the workflow; its reason is kept on the context
                // for the DisplayFailure stage.
                _logService.Warn("DetectDmDevice failed", ex);
                context.FailureReason = ex.Reason;
                return context.MoveToStage(EngineStage.DisplayFailure);
            }
        }


        public bool CanContinue(IEngineContext context) => false;


    }
}
