/*
 * Checks that the container configurator registers real or emulated device services according to
 * the EmulateDeviceServices flag, and that the emulated accessor reads back the names written to
 * it. TasksConfiguration sets the flag in the configuration section held for the whole process,
 * runs the configurator against a registration that only records types, and restores the flag in a
 * finally block. The shared xUnit collection keeps the tests that change this section from running
 * in parallel.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Norlebex.TelviTro.Platform.Tasks;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;
using Xunit;

namespace Norlebex.TelviTro.Tests.PlatformTasks
{
    /// <summary>
    /// The TasksConfiguration section of the configuration file decides between the real and the
    /// emulated device services.
    /// </summary>
    [Collection("TasksConfiguration")]
    public class ContainerConfiguratorTests
    {
        /// <summary>
        /// Each row pairs a flag value with the accessor and firmware implementation types the
        /// configurator must register for it.
        /// </summary>
        [Theory]
        [InlineData(false, typeof(Platform.Tasks.Device.DeviceAccessorService), typeof(Platform.Tasks.Device.DeviceFirmwareService))]
        [InlineData(true, typeof(Platform.Tasks.Device.Emulation.DeviceAccessorService), typeof(Platform.Tasks.Device.Emulation.DeviceFirmwareService))]
        public void RegistersTheServicesTheSectionChooses(bool emulate, Type accessorService, Type firmwareService)
        {
            // Each key is an interface, mapped to the last implementation type registered for it.
            Dictionary<Type, Type> registered = TasksConfiguration.Configure(emulate);

            Assert.Equal(accessorService, registered[typeof(IDeviceAccessorService)]);
            Assert.Equal(firmwareService, registered[typeof(IDeviceFirmwareService)]);
        }

        [Fact]
        public void EmulatedServicesKeepTheNamesWritten()
        {
            IDeviceAccessorService accessor = new Platform.Tasks.Device.Emulation.DeviceAccessorService();

            // Assert.Single fails unless emulated USB detection returns exactly one device.
            IDevice usbDevice = Assert.Single(accessor.DetectUsbDevice(updateFirmware: true));
            Assert.True(accessor.WriteNamesToUsbDevice(usbDevice, "Muster", "Erika"));
            DeviceData usbData = accessor.ReadDataFromUsbDevice(usbDevice);
            Assert.Equal(new[] { "Muster", "Erika" }, new[] { usbData.ClientName, usbData.ClientFirstname });

            // DM detection takes a callback; an empty one is enough here.
            IDevice dmDevice = accessor.DetectDmDevice(() => { });
            Assert.True(accessor.WriteNamesToDMDevice(dmDevice, "Rossi"));
            DeviceData dmData = accessor.ReadDataFromDmDevice(dmDevice);
            // The DM device is given only a client name, so its first name is expected to read
            // back as an empty string.
            Assert.Equal(new[] { "Rossi", "" }, new[] { dmData.ClientName, dmData.ClientFirstname });
        }
    }

    /// <summary>
    /// Sets EmulateDeviceServices in the TasksConfiguration section this process read from the
    /// test assembly's configuration file (Mono keeps that section writable), then runs the
    /// configurator against a registration that records what it is given.
    /// </summary>
    internal static class TasksConfiguration
    {
        /// <summary>
        /// Returns what the configurator registered while the flag held the given value; the
        /// previous value is kept in a local and put back afterwards.
        /// </summary>
        public static Dictionary<Type, Type> Configure(bool emulate)
        {
            // ConfigurationManager returns the section object held for the process, so this change
            // is seen by the configurator and by any other code that reads the section until it is
            // restored.
            TasksConfigurationSection section = (TasksConfigurationSection)ConfigurationManager.GetSection("TasksConfiguration");
            bool configured = section.EmulateDeviceServices;
            section.EmulateDeviceServices = emulate;
            try
            {
                RecordingRegistration registration = new RecordingRegistration();
                new ContainerConfigurator().Configure(registration);
                return registration.Registered;
            }
            finally
            {
                // Runs even if Configure throws, so a failing row cannot leave the flag changed
                // for later tests.
                section.EmulateDeviceServices = configured;
            }
        }

        /// <summary>
        /// Records each registration instead of building anything, so the test needs no real
        /// container.
        /// </summary>
        private class RecordingRegistration : IContainerRegistration
        {
            public readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();

            /// <summary>
            /// A later registration for the same interface overwrites the earlier entry, which is
            /// why the map holds the last type registered.
            /// </summary>
            public void RegisterType<TFrom, TTo>() where TTo : TFrom { Registered[typeof(TFrom)] = typeof(TTo); }

            public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom { Registered[typeof(TFrom)] = typeof(TTo); }

            /// <summary>
            /// For an instance, the key is the declared type T and the value is the runtime type of
            /// the object passed in.
            /// </summary>
            public void RegisterSingletonInstance<T>(T instance) { Registered[typeof(T)] = instance.GetType(); }
        }
    }
}
