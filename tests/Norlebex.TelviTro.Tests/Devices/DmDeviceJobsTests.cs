using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;

namespace Norlebex.TelviTro.Tests.Devices
{
    /// <summary>
    /// Reading a wireless DM receiver reached through a DM relay, through the real device
    /// services, WACP relayed in WAPLink packets, on the simulated relay and receiver.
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
    }
}
