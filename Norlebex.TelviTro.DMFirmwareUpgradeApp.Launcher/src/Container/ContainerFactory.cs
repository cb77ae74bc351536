/*
 * Creates the general container that Bootstrapper.Run owns, configures and disposes.
 */
using Norlebex.General.IoC;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Container
{
    public class ContainerFactory : IContainerFactory
    {
        public IDependencyInjectionContainer CreateContainer()
        {
            return DependencyInjectionContainerFactory.CreateDependencyInjectionContainer();
        }
    }
}
