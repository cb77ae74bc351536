/*
 * Emulated firmware service whose installation outcome is chosen in the Calais emulator window.
 * InstallFirmware walks fixed progress steps and checks the view model's InstallationResult before
 * each one. A failure value is reset to Success and then thrown, so each chosen failure affects
 * one installation only. A successful run writes the new version into an emulated Device. The
 * strategy and compatibility queries return fixed answers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public class DeviceFirmwareService : IDeviceFirmwareService
    {
        private readonly CalaisEmulatorViewModel _calaisEmulatorViewModel;

        public DeviceFirmwareService(CalaisEmulatorViewModel calaisEmulatorViewModel)
        {
            _calaisEmulatorViewModel = calaisEmulatorViewModel;
        }

        /// <summary>
        /// No firmware is offered as valid.
        /// </summary>
        public IList<Firmware> GetValidFirmwares(IDevice device)
        {
            return new List<Firmware>();
        }

        public void InstallFirmware(IDevice device, Firmware firmware, Globals.Globals.InstallFirmwareProgressCallback progressCallback)
        {
            progressCallback(0, "starting");
            // Eight steps at 300 ms each; the first report reads "Install <version> - 10%".
            // Because the outcome is checked on every step, switching it in the window during an
            // installation fails it at the next step.
            foreach (uint p in new[] { 10, 25, 33, 50, 66, 75, 85, 100 })
            {
                switch (_calaisEmulatorViewModel.InstallationResult)
                {
                    case InstallationResult.Success:
                        break;
                    case InstallationResult.InstallationException:
                        _calaisEmulatorViewModel.InstallationResult = InstallationResult.Success;
                        throw new InstallFirmwareException(InstallFirmwareException.Failure.TaskCancelled);
                    case InstallationResult.Exception:
                        _calaisEmulatorViewModel.InstallationResult = InstallationResult.Success;
                        throw new Exception("Unknown error occured");
                }

                Thread.Sleep(300);
                progressCallback(p, string.Format(CultureInfo.InvariantCulture, "Install {1} - {0}%", p, firmware.Version));
            }

            // Only devices of the emulated Device class take the new version; other IDevice values
            // are left unchanged.
            var emulatedDevice = device as Device;
            if (emulatedDevice != null)
                emulatedDevice.FirmwareVersion = firmware.Version;
            Thread.Sleep(2000);
        }

        /// <summary>
        /// An upgrade gets version 1.3.5 with a title and a description text; otherwise the result
        /// is version 2.0.0 without them.
        /// </summary>
        public Firmware GetFirmwareForStrategy(IDevice device, bool upgrade)
        {
            if (upgrade)
                return new Firmware(1, new FirmwareVersion(1, 3, 5),
                    "TV Connector upgrade",
                        "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Phasellus et lacus ac turpis venenatis dignissim nec at nisl. Donec malesuada vestibulum accumsan. Phasellus auctor felis sollicitudin tincidunt pharetra. Cras id nibh id risus aliquam consectetur. Cras iaculis velit a nisi lacinia consectetur");
            return new Firmware(1, new FirmwareVersion(2, 0, 0));
        }

        /// <summary>
        /// This and the three queries below answer true for any device.
        /// </summary>
        public bool IsCompatibleToStrategy(IDevice device, bool upgrade)
        {
            return true;
        }

        public bool CanGetReadButNotUpdated(IDevice device)
        {
            return true;
        }

        public bool IsNotHandled(IDevice device)
        {
            return true;
        }

        public bool IsCallingApplicationObsolete(IDevice device)
        {
            return true;
        }
    }
}
