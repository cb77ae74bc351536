/*
 * Plugs simulated accessories into the bus and drives the real device services against them:
 * detection, reading, writing client names, listing valid firmwares and installing one. Each test
 * makes its own DeviceJobsHost, which empties the bus on start and unplugs everything on dispose;
 * the Devices collection turns off parallel runs, since all tests share the one simulated bus.
 * Installs are checked by detecting again with updateFirmware false and reading the version the
 * device now reports.
 */
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;

namespace Norlebex.TelviTro.Tests.Devices
{
    /// <summary>
    /// Reading, renaming and upgrading USB devices through the real device services down to
    /// HidDevice, on the simulated accessories.
    /// </summary>
    [Collection("Devices")]
    public class UsbDeviceJobsTests
    {
        [Fact]
        public void DetectsTwoModelsReadsEachAndKeepsTheNamesWritten()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika").Plug();
                HeliosAccessory.TitaniaMicrophone(0x2002, "TM5678", "1.2.0", "Rossi", "Mario").Plug();

                // Detection returns the devices ordered by id, so devices[0] is the dongle
                // (0x1001) and devices[1] the microphone (0x2002).
                IList<IDevice> devices = host.DetectUsbDevices(2);
                DeviceData dongle = host.Accessor.ReadDataFromUsbDevice(devices[0]);
                DeviceData microphone = host.Accessor.ReadDataFromUsbDevice(devices[1]);

                Assert.Equal(new[] { "2.1.0", "1.2.0" }, devices.Select(d => d.FirmwareVersion.ToString()));
                Assert.Equal(new[] { "AD1234", "2.1", "Muster", "Erika" },
                    new[] { dongle.SerialNumber, dongle.HardwareVersion.ToString(), dongle.ClientName, dongle.ClientFirstname });
                Assert.Equal(new[] { "TM5678", "1.2", "Rossi", "Mario" },
                    new[] { microphone.SerialNumber, microphone.HardwareVersion.ToString(), microphone.ClientName, microphone.ClientFirstname });

                // The names are checked by reading them back from the device, not by the write's
                // result alone.
                Assert.True(host.Accessor.WriteNamesToUsbDevice(devices[0], "Smith", "John"));
                DeviceData written = host.Accessor.ReadDataFromUsbDevice(devices[0]);
                Assert.Equal(new[] { "Smith", "John" }, new[] { written.ClientName, written.ClientFirstname });
            }
        }

        [Fact]
        public void InstallsAValidHeliosFirmwareThroughTheHeliosHelper()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                HeliosAccessory.TitaniaMicrophone(0x2002, "TM5678", "1.2.0", "Rossi", "Mario").Plug();
                IDevice device = host.DetectUsbDevices(1).Single();

                IList<Firmware> firmwares = host.Firmware.GetValidFirmwares(device);
                // The microphone runs 1.2.0 and the list holds 1.2.0 and 1.3.0; the test installs
                // 1.3.0.
                Firmware firmware = firmwares.Single(f => f.Version.ToString() == "1.3.0");
                List<uint> progress = new List<uint>();
                host.Firmware.InstallFirmware(device, firmware, (percent, message) => progress.Add(percent));

                // After the install, detection runs again with updateFirmware false; the device
                // then reports 1.3.0, still holds its client name, and the last progress report
                // was 100.
                IDevice upgraded = host.DetectUsbDevices(1, false).Single();
                Assert.Equal(new[] { "1.2.0", "1.3.0" }, firmwares.Select(f => f.Version.ToString()));
                Assert.Equal("1.3.0", upgraded.FirmwareVersion.ToString());
                Assert.Equal("Rossi", host.Accessor.ReadDataFromUsbDevice(upgraded).ClientName);
                Assert.Equal(100u, progress.Last());
            }
        }

        [Fact]
        public void InstallsTheCovertCFirmwareWhoseImageIsKeyedByItsAccessoryType()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                // Built through the constructor rather than a factory, with one extra item set
                // before plugging in, and upgraded from 1.1.0 to 1.2.0.
                HeliosAccessory covert = new HeliosAccessory(1072, 0x0206, 0x0F07, "Roger Covert C", 0x4004, "RC7777", new System.Version(1, 1, 0));
                covert.SetItem(2048, "Roger Covert C");
                covert.Plug();
                IDevice device = host.DetectUsbDevices(1).Single();

                Firmware firmware = host.Firmware.GetValidFirmwares(device).Single(f => f.Version.ToString() == "1.2.0");
                host.Firmware.InstallFirmware(device, firmware, (percent, message) => { });

                Assert.Equal("1.2.0", host.DetectUsbDevices(1, false).Single().FirmwareVersion.ToString());
            }
        }

        [Fact]
        public void RefusesAFirmwareTheDatabaseDoesNotHold()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                Arm9Accessory dongle = Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika");
                dongle.Plug();
                IDevice device = host.DetectUsbDevices(1).Single();
                // A firmware that the test expects the firmware database not to hold.
                Firmware missing = new Firmware(77, new FirmwareVersion(9, 9, 9));

                Assert.Throws<InstallFirmwareException>(() => host.Firmware.InstallFirmware(device, missing, (percent, message) => { }));
                // The refused install leaves the simulated dongle at 2.1.0.
                Assert.Equal(new System.Version(2, 1, 0), dongle.FirmwareVersion);
            }
        }
    }
}
