/*
 * Contract for listing the firmwares valid for a device, installing one with progress reported
 * through a callback, choosing a firmware by the upgrade flag, and answering yes-or-no checks
 * about a device.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public interface IDeviceFirmwareService
    {
        IList<Firmware> GetValidFirmwares(IDevice device);

        void InstallFirmware(IDevice device, Firmware firmware, Globals.Globals.InstallFirmwareProgressCallback progressCallback);

        Firmware GetFirmwareForStrategy(IDevice device, bool upgrade);

        bool IsCompatibleToStrategy(IDevice device, bool upgrade);

        bool CanGetReadButNotUpdated(IDevice device);

        bool IsNotHandled(IDevice device);

        bool IsCallingApplicationObsolete(IDevice device);
    }
}
