/*
 * Forwards the platform tasks layer's registrations to the shared dependency injection container,
 * one call for each, with nothing changed. These cover per-resolve types, singletons and
 * ready-made singleton instances.
 */
using Norlebex.General.IoC;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.Tasks
{
    /// <summary>
    /// Lets the platform tasks layer register its services in the root container.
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

        /// <summary>
        /// T is inferred from the static type of the argument, so the instance is registered under
        /// the same type the layer asked for, not under its runtime type.
        /// </summary>
        public void RegisterSingletonInstance<T>(T instance)
        {
            _container.RegisterSingletonInstance(instance);
        }
    }
}
