/*
 * Forwards the application-services layer's type registrations to the shared dependency injection
 * container, one call for each, with the type arguments unchanged. It offers only per-resolve
 * types and singletons and has no way to register an existing instance.
 */
using Norlebex.General.IoC;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.ApplicationServices.Infrastructure
{
    /// <summary>
    /// Lets the application-services layer register its services in the root container.
    /// </summary>
    public class ContainerRegistration : IContainerRegistration
    {
        private readonly IDependencyInjectionContainer _container;

        public ContainerRegistration(IDependencyInjectionContainer container)
        {
            _container = container;
        }

        public void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>();
        }

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _container.RegisterSingleton<TFrom, TTo>();
        }
    }
}
