/*
 * Translates the two upgrade strategies into the boolean flag the device firmware service expects:
 * true for the latest firmware, false for compatible firmware. That flag is used to pick the
 * target firmware and to check compatibility. UpdateDevice chains the firmware lookup into
 * installation and passes the progress callback through unchanged. Any other strategy value throws
 * ArgumentOutOfRangeException before the firmware service is called.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core;
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility
{
    public class UpgradeStrategyService : IUpgradeStrategyService
    {
        private readonly IDeviceFirmwareService _deviceFirmwareService;

        public UpgradeStrategyService(IDeviceFirmwareService deviceFirmwareService)
        {
            _deviceFirmwareService = Guard.ArgumentNotNull(deviceFirmwareService, nameof(deviceFirmwareService));
        }

        public void UpdateDevice(UpgradeStrategy upgradeStrategy, IDevice device, Globals.InstallFirmwareProgressCallback callback)
        {
            // The lookup runs first, so an unknown strategy throws here and nothing is installed.
            var firmware = GetTargetFirmware(upgradeStrategy, device);
            _deviceFirmwareService.InstallFirmware(device, firmware, callback);
        }

        public Firmware GetTargetFirmware(UpgradeStrategy strategy, IDevice device)
        {
            switch (strategy)
            {
                case UpgradeStrategy.ToLatestFirmware:
                    return _deviceFirmwareService.GetFirmwareForStrategy(device, true);
                case UpgradeStrategy.ToCompatibleFirmware:
                    return _deviceFirmwareService.GetFirmwareForStrategy(device, false);
                default:
                    throw new ArgumentOutOfRangeException(nameof(strategy));
            }
        }

        /// <summary>
        /// This uses the same strategy-to-flag mapping as GetTargetFirmware, so the two methods
        /// stay consistent for a given strategy.
        /// </summary>
        public bool IsCompatible(UpgradeStrategy strategy, IDevice device)
        {
            switch (strategy)
            {
                case UpgradeStrategy.ToLatestFirmware:
                    return _deviceFirmwareService.IsCompatibleToStrategy(device, true);
                case UpgradeStrategy.ToCompatibleFirmware:
                    return _deviceFirmwareService.IsCompatibleToStrategy(device, false);
                default:
                    throw new ArgumentOutOfRangeException(nameof(strategy));
            }
        }

        /// <summary>
        /// Inverts the firmware service's not-handled check, so a device counts as handleable
        /// exactly when that service does not flag it.
        /// </summary>
        public bool CanHandle(IDevice device)
        {
            return !_deviceFirmwareService.IsNotHandled(device);
        }
    }
}
