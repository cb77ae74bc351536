/*
 * Adapts the general container to the Presentation IDependencyInjectionContainer interface,
 * forwarding each call unchanged. Bootstrapper uses it for the workflow and background task
 * registrations, so they land in the one shared container.
 */
using System;
using Norlebex.General.IoC;
using Norlebex.General.Presentation.Infrastructure;
using IDependencyInjectionContainer = Norlebex.General.IoC.IDependencyInjectionContainer;
using IChildDependencyInjectionContainer = Norlebex.General.Presentation.Infrastructure.IChildDependencyInjectionContainer;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.UiFramework.Infrastructure
{
    public class DependencyInjectionContainerAdapter : Norlebex.General.Presentation.Infrastructure.IDependencyInjectionContainer
    {
        private readonly IDependencyInjectionContainer _container;

        public DependencyInjectionContainerAdapter(IDependencyInjectionContainer container)
        {
            _container = container;
        }

        public void RegisterSingleton<TTo>()
        {
            _container.RegisterSingleton<TTo>();
        }

        /// <summary>
        /// The type argument is inferred from TTo, so the instance is registered under the declared
        /// type, not its runtime type.
        /// </summary>
        public void RegisterSingletonInstance<TTo>(TTo instance)
        {
            _container.RegisterSingletonInstance(instance);
        }

        /// <summary>
        /// The TTo : TFrom constraints repeat the interface's and let the calls pass straight
        /// through.
        /// </summary>
        public void RegisterSingleton<TFrom, TTo>()
            where TTo : TFrom
        {
            _container.RegisterSingleton<TFrom, TTo>();
        }

        public void RegisterSingleton<TFrom, TTo>(Action<TTo> initializeCallback)
            where TTo : TFrom
        {
            _container.RegisterSingleton<TFrom, TTo>(initializeCallback);
        }

        public void RegisterSingleton<TFrom, TTo>(string name, Action<TTo> initializeCallback)
            where TTo : TFrom
        {
            _container.RegisterSingleton<TFrom, TTo>(name, initializeCallback);
        }

        public void RegisterType<TFrom, TTo>()
            where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>();
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Wraps the new child in ChildDependencyInjectionContainerAdapter. The caller receives
        /// ownership and must dispose it, and disposal reaches the child, not this container.
        /// </summary>
        public IChildDependencyInjectionContainer CreateChildContainer()
        {
            return new ChildDependencyInjectionContainerAdapter(_container.CreateChildContainer());
        }
    }
}
