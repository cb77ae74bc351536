/*
 * Registers the device accessor and firmware services as singletons in the container, choosing
 * either real or emulated implementations. The choice depends on the EmulateDeviceServices flag of
 * the TasksConfiguration section in the application configuration. When emulation is on, the entry
 * assembly decides which emulator set is registered.
 */
using System;
using System.Configuration;
using System.Reflection;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class ContainerConfigurator : IContainerConfigurator
    {
        public void Configure(IContainerRegistration containerRegistration)
        {
            // GetSection returns null when the section is absent, so the property access would
            // then throw NullReferenceException. The configuration must therefore define
            // TasksConfiguration.
            if ( ((TasksConfigurationSection)System.Configuration.ConfigurationManager.GetSection("TasksConfiguration")).EmulateDeviceServices == false )
            {
                containerRegistration.RegisterSingleton<IDeviceAccessorService, DeviceAccessorService>();
                containerRegistration.RegisterSingleton<IDeviceFirmwareService, DeviceFirmwareService>();
            }
            else
            {
                // Only an entry assembly whose full name starts with this prefix gets the Calais
                // emulator, whose view model is registered alongside its services. A host without
                // an entry assembly (GetEntryAssembly null) gets the plain emulation.
                if (Assembly.GetEntryAssembly()?.FullName.StartsWith("TV Connector Upgrader") == true)
                {
                        // The view model is registered under its own concrete type, so a single
                        // shared instance of it comes from the container.
                        containerRegistration.RegisterSingleton<Device.Emulation.Calais.CalaisEmulatorViewModel,Device.Emulation.Calais.CalaisEmulatorViewModel>();
                        containerRegistration.RegisterSingleton<IDeviceAccessorService, Device.Emulation.Calais.DeviceAccessorService>();
                        containerRegistration.RegisterSingleton<IDeviceFirmwareService, Device.Emulation.Calais.DeviceFirmwareService>();
                 }
                else
                {
                    containerRegistration.RegisterSingleton<IDeviceAccessorService, Device.Emulation.DeviceAccessorService>();
                            containerRegistration.RegisterSingleton<IDeviceFirmwareService, Device.Emulation.DeviceFirmwareService>();
                }
            }
        }
    }
}
