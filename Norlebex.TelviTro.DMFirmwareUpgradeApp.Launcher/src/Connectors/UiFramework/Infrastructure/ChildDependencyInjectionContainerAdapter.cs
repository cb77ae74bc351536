/*
 * Wraps a child container produced by DependencyInjectionContainerAdapter.CreateChildContainer.
 * Registrations and Resolve come from the base class; this class adds Dispose and externally
 * controlled registration.
 */
using Norlebex.General.IoC;
using Norlebex.General.Presentation.Infrastructure;
using IDependencyInjectionContainer = Norlebex.General.IoC.IDependencyInjectionContainer;
using IChildDependencyInjectionContainer = Norlebex.General.Presentation.Infrastructure.IChildDependencyInjectionContainer;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.UiFramework.Infrastructure
{
    public sealed class ChildDependencyInjectionContainerAdapter : DependencyInjectionContainerAdapter, IChildDependencyInjectionContainer
    {
        /// <summary>
        /// Kept separately because the base class keeps its own field private; both refer to the
        /// same child.
        /// </summary>
        private readonly IDependencyInjectionContainer _container;

        public ChildDependencyInjectionContainerAdapter(IDependencyInjectionContainer container) : base(container)
        {
            _container = container;
        }

        /// <summary>
        /// Disposes the wrapped child container, so whoever created this adapter owns that child.
        /// </summary>
        public void Dispose()
        {
            _container.Dispose();
        }

        public void RegisterExternallyControlledInstance<T>(T instance)
        {
            _container.RegisterExternallyControlledInstance(instance);
        }
    }
}
