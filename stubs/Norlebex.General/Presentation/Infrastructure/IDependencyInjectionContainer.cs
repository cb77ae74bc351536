// Stand-in for the maker's shared Norlebex.General library: the container as the presentation infrastructure sees it.
using System;

namespace Norlebex.General.Presentation.Infrastructure
{
    public interface IDependencyInjectionContainer
    {
        void RegisterSingleton<TTo>();

        void RegisterSingletonInstance<TTo>(TTo instance);

        void RegisterSingleton<TFrom, TTo>()
            where TTo : TFrom;

        void RegisterSingleton<TFrom, TTo>(Action<TTo> initializeCallback)
            where TTo : TFrom;

        void RegisterSingleton<TFrom, TTo>(string name, Action<TTo> initializeCallback)
            where TTo : TFrom;

        void RegisterType<TFrom, TTo>()
            where TTo : TFrom;

        T Resolve<T>();

        IChildDependencyInjectionContainer CreateChildContainer();
    }

    /// <summary>
    /// Its own registrations are disposed with it, except externally controlled instances.
    /// </summary>
    public interface IChildDependencyInjectionContainer : IDependencyInjectionContainer, IDisposable
    {
        void RegisterExternallyControlledInstance<T>(T instance);
    }
}
