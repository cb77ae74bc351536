/*
 * Emulated firmware service with a fixed firmware list, a long fake installation and compatibility
 * answers from one private helper. InstallFirmware only reports progress and leaves the device
 * unchanged. The three compatibility queries all go through GetCompatibilityOfDevice, which
 * reports every device as compatible, updatable and handled.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation
{
    public class DeviceFirmwareService : IDeviceFirmwareService
    {
        public IList<Firmware> GetValidFirmwares(IDevice device)
        {
            // Seven versions in no sorted order; only 2.0.0 carries a title and a description.
            return new List<Firmware>()
            {
                new Firmware(1, new FirmwareVersion(1, 2, 3)),
                new Firmware(1, new FirmwareVersion(1, 0, 0)),
                new Firmware(1, new FirmwareVersion(1, 5, 1)),
                new Firmware(1, new FirmwareVersion(1, 1, 0)),
                new Firmware(1, new FirmwareVersion(1, 2, 0)),
                new Firmware(1, new FirmwareVersion(1, 7, 0)),
                new Firmware(1, new FirmwareVersion(2, 0, 0), "New indicator lights!", "Switch on:    Green 2 seconds"),
            };
        }

        public void InstallFirmware(IDevice device, Firmware firmware, Globals.Globals.InstallFirmwareProgressCallback progressCallback)
        {
            int numberOfInstallationLoops = 5;
            progressCallback(0, "starting");
            // Five passes of four steps give 20 reports at 300 ms each, about 6 s, plus 2 s at the
            // end. The step index is zero-based, so the last pass reads "Step 4/5 @ 100%", and
            // progress restarts at 25 on each pass.
            for (int i = 0; i < numberOfInstallationLoops; i++)
            {
                foreach (uint p in new[] { 25, 50, 75, 100 })
                {
                    Thread.Sleep(300);
                    progressCallback(p, string.Format(CultureInfo.InvariantCulture, "Install {3} - Step {0}/{1} @ {2}%", i, numberOfInstallationLoops, p, firmware.Version ));
                }
            }
            Thread.Sleep(2000);
        }

        public Firmware GetFirmwareForStrategy(IDevice device, bool upgrade)
        {
            if (upgrade)
                return new Firmware(1, new FirmwareVersion(4, 0, 0));
            return new Firmware(1, new FirmwareVersion(2, 0, 0));
        }

        /// <summary>
        /// Ignores its inputs: it always returns compatible, with both out flags set to false.
        /// </summary>
        private bool GetCompatibilityOfDevice(IDevice device, bool upgrade, out bool deviceCanBeReadButNotUpdated, out bool devicetypeIsNotHandled)
        {
            var isCompatible = true;
            deviceCanBeReadButNotUpdated = false;
            devicetypeIsNotHandled = false;

            return isCompatible;
        }

        public bool IsCompatibleToStrategy(IDevice device, bool upgrade)
        {
            // The out arguments overwrite these initial values, so this returns true;
            // CanGetReadButNotUpdated and IsNotHandled likewise return false.
            var deviceCanBeReadButNotUpdated = true;
            var devicetypeIsNotHandled = true;
            return GetCompatibilityOfDevice(device, upgrade, out deviceCanBeReadButNotUpdated, out devicetypeIsNotHandled);
        }

        public bool CanGetReadButNotUpdated(IDevice device)
        {
            var deviceCanBeReadButNotUpdated = true;
            var devicetypeIsNotHandled = true;
            GetCompatibilityOfDevice(device, true, out deviceCanBeReadButNotUpdated, out devicetypeIsNotHandled);
            return deviceCanBeReadButNotUpdated;
        }

        public bool IsNotHandled(IDevice device)
        {
            var deviceCanBeReadButNotUpdated = true;
            var devicetypeIsNotHandled = true;
            GetCompatibilityOfDevice(device, true, out deviceCanBeReadButNotUpdated, out devicetypeIsNotHandled);
            return devicetypeIsNotHandled;
        }

        public bool IsCallingApplicationObsolete(IDevice device)
        {
            return true;
        }
    }
}
