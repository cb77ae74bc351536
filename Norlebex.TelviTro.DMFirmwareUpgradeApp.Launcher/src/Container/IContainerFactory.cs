using System.Windows;
using Norlebex.General.IoC;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Container
{
    /// <summary>
    /// Builds the dependency injection container once at application startup.
    /// </summary>
    public interface IContainerFactory
    {
        /// <summary>
        /// Create a dependency injection container with all the dependencies that need to be created at startup.
        /// </summary>
        /// <returns> The created dependency injection container.</returns>
        IDependencyInjectionContainer CreateContainer();
    }
}
