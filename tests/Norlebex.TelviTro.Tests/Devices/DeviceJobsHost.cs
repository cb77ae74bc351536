using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Norlebex.General.IoC;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;
using TasksContainerRegistration = Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.Tasks.ContainerRegistration;

namespace Norlebex.TelviTro.Tests.Devices
{
    /// <summary>
    /// The real device services as the launcher composes them (the platform tasks' configurator through
    /// the launcher's connector, EmulateDeviceServices false in App.config), over the simulated HID bus that
    /// App.config names. Every test starts with an empty bus.
    /// </summary>
    [CollectionDefinition("Devices", DisableParallelization = true)]
    public class DevicesCollection
    {
    }

    internal sealed class DeviceJobsHost : IDisposable
    {
        private static readonly TimeSpan DetectionTime = TimeSpan.FromSeconds(15);

        public DeviceJobsHost()
        {
            IDependencyInjectionContainer container = DependencyInjectionContainerFactory.CreateDependencyInjectionContainer();
            new ContainerConfigurator().Configure(new TasksContainerRegistration(container));
            Accessor = container.Resolve<IDeviceAccessorService>();
            Firmware = container.Resolve<IDeviceFirmwareService>();
            EmptyBus(Accessor);
        }

        public IDeviceAccessorService Accessor { get; private set; }

        public IDeviceFirmwareService Firmware { get; private set; }

        /// <summary>
        /// Detection as the detect stages run it: polled until the expected number of devices is
        /// seen; the devices ordered by internal id.
        /// </summary>
        public IList<IDevice> DetectUsbDevices(int expected, bool updateFirmware = true)
        {
            return DetectUsbDevices(Accessor, expected, updateFirmware);
        }

        public static IList<IDevice> DetectUsbDevices(IDeviceAccessorService accessor, int expected, bool updateFirmware = true)
        {
            IList<IDevice> devices = null;
            WaitFor(() => (devices = accessor.DetectUsbDevice(updateFirmware)).Count == expected);
            return devices.OrderBy(d => d.Id).ToList();
        }

        /// <summary>
        /// Unplugs every device and waits until the accessor detects none: the monitor notices the
        /// empty bus as it would an unplugged device.
        /// </summary>
        public static void EmptyBus(IDeviceAccessorService accessor)
        {
            SimulatedHidBus.UnplugAll();
            DetectUsbDevices(accessor, 0);
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < DetectionTime, "The device stand-in did not reach the expected state in time.");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            SimulatedHidBus.UnplugAll();
        }
    }
}
