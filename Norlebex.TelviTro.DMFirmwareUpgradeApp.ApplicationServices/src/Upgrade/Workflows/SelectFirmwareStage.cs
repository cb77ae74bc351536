/*
 * Decides whether the device may be upgraded and, if it may, loads the firmwares it can take
 * before letting the user choose. The battery is checked first, so a device below the barrier
 * never reaches the firmware service. Either failure records a reason in FailureReason and moves
 * to DisplayFailure. Once both checks pass, Continue moves to InstallFirmware, Cancel ends the
 * workflow as cancelled, and any other action goes to ThrowInvalidUserAction.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class SelectFirmwareStage : IEngineStage
    {
        /// <summary>
        /// Strict lower bound: a BatteryStatus of 19 fails the check and 20 passes.
        /// </summary>
        private const byte LowBatteryBarrier = 20;
        private readonly IDeviceFirmwareService _firmwareService;

        public SelectFirmwareStage(IDeviceFirmwareService firmwareService)
        {
            _firmwareService = Guard.ArgumentNotNull(firmwareService, nameof(firmwareService));
        }

        public IEngineStageResult Process(IEngineContext context)
        {
            if (!CheckBattery(context))
            {
                return context.MoveToStage(EngineStage.DisplayFailure);                
            }

            if (!GetAvailableVersions(context))
            {
                return context.MoveToStage(EngineStage.DisplayFailure);                
            }

            var userAction = context.WaitForUserAction();

            switch (userAction)
            {
                case UserAction.Cancel:
                    return context.FinishWorkflow(WorkflowResult.Cancelled);
                case UserAction.Continue:
                    return context.MoveToStage(EngineStage.InstallFirmware);
            }            

            return context.ThrowInvalidUserAction(userAction);
        }

        private bool CheckBattery(IEngineContext context)
        {
            if (context.Device.BatteryStatus < LowBatteryBarrier)
            {
                context.FailureReason = Common.Workflows.WorkflowFailures.BatteryTooLowForFirmwareInstallation;
                return false;
            }

            return true;
        }

        private bool GetAvailableVersions(IEngineContext context)
        {
            // Only these two exception types become a failure reason and a false result; any other
            // exception leaves this method, and the context's firmwares are set only on success.
            try
            {
                var   versions = _firmwareService.GetValidFirmwares(context.Device);
                context.SetValidFirmwares(versions);
                return true;
            }
            catch (GetValidFirmwaresException exception)
            {
                context.FailureReason = exception.Reason;
            }
            catch (InstallFirmwareException exception)
            {
                context.FailureReason = exception.Reason;
            }

            return false;
        }
    }
}
