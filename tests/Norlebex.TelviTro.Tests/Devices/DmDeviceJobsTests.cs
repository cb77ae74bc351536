using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;

namespace Norlebex.TelviTro.Tests.Devices
{
    /// <summary>
    /// Jobs J3, J4 and J6 (a wireless DM receiver reached through a DM relay) through the real device
    /// services, WACP and WFU relayed in WAPLink packets, on the simulated relay and receiver.
    /// </summary>
    [Collection("Devices")]
    public class DmDeviceJobsTests
    {
        private static IDevice PlugAndDetect(DeviceJobsHost host, DmReceiver receiver)
        {
            DmRelay.Inspiro(0x3003, "IN4455", receiver).Plug();
            // the relay is a USB device of its own; the receiver is found through it
            host.DetectUsbDevices(1);
            return host.Accessor.DetectDmDevice(() => { });
        }

        [Fact]
        public void DetectsTheReceiverThroughTheRelayAndReadsItsData()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                IDevice device = PlugAndDetect(host, DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi"));
                DeviceData data = host.Accessor.ReadDataFromDmDevice(device);

                Assert.Equal(new object[] { (ushort)120, 0x4004u, "1.0.0", 0x3003u }, new object[] { device.Type, device.Id, device.FirmwareVersion.ToString(), device.RelayDM.Id });
                Assert.Equal(new[] { "DM7788", "1.2", "Bianchi" }, new[] { data.SerialNumber, data.HardwareVersion.ToString(), data.ClientName });
            }
        }

        [Fact]
        public void WritesTheReceiverNameAndReadsItBack()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                DmReceiver receiver = DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi");
                IDevice device = PlugAndDetect(host, receiver);

                Assert.True(host.Accessor.WriteNamesToDMDevice(device, "Verdi"));
                Assert.Equal("Verdi", host.Accessor.ReadDataFromDmDevice(device).ClientName);
                Assert.Equal("Verdi", receiver.Name);
            }
        }

        [Fact]
        public void UpgradesTheReceiverThroughWfu()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                DmReceiver receiver = DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi");
                IDevice device = PlugAndDetect(host, receiver);

                IList<Firmware> firmwares = host.Firmware.GetValidFirmwares(device);
                List<uint> progress = new List<uint>();
                host.Firmware.InstallFirmware(device, firmwares.Single(f => f.Version.ToString() == "1.1.0"), (percent, message) => progress.Add(percent));

                Assert.Equal(new[] { "1.0.0", "1.1.0" }, firmwares.Select(f => f.Version.ToString()));
                Assert.NotEmpty(progress);
                Assert.Equal("1.1.0", host.Accessor.DetectDmDevice(() => { }).FirmwareVersion.ToString());
                Assert.Equal(new System.Version(1, 1, 0), receiver.FirmwareVersion);
            }
        }
    }
}
