// Stand-in for the maker's shared Norlebex.General library: the dependency injection container.
using System;
using Norlebex.General.IoC.NamedInitialization;

namespace Norlebex.General.IoC
{
    /// <summary>
    /// Unregistered concrete classes resolve with their greediest constructor. Registrations may be
    /// added at any time; they take effect on the next Resolve.
    /// </summary>
    public interface IDependencyInjectionContainer : IDisposable
    {
        /// <summary>
        /// A constructor parameter carrying the attribute resolves the registration named by the callback.
        /// </summary>
        void RegisterNamedDependencyAttribute<TAttribute>(Func<TAttribute, string> nameSelector)
            where TAttribute : Attribute;

        /// <summary>
        /// Names the instances of a named-initialization mapping from the attribute on the parameter and
        /// the consuming type. A null name falls back to the consuming type's full name.
        /// </summary>
        void RegisterTypeBasedDependencyAttribute<TAttribute>(Func<TAttribute, Type, string> nameSelector)
            where TAttribute : Attribute;

        /// <summary>
        /// Every constructor parameter of type TFrom gets a new TTo, initialised with the parameter's name.
        /// </summary>
        void RegisterNamedInitializationMapping<TFrom, TTo>()
            where TTo : TFrom, INamedInitialization;

        void RegisterSingleton<TTo>();
        void RegisterSingleton<TFrom, TTo>();
        void RegisterSingleton<TFrom, TTo>(Action<TTo> initializeCallback);
        void RegisterSingleton<TFrom, TTo>(string name, Action<TTo> initializeCallback);

        /// <summary>
        /// The container owns the instance and disposes it.
        /// </summary>
        void RegisterSingletonInstance<T>(T instance);

        /// <summary>
        /// The container never disposes the instance.
        /// </summary>
        void RegisterExternallyControlledInstance<T>(T instance);

        void RegisterType<TFrom, TTo>();

        T Resolve<T>();

        /// <summary>
        /// The child sees the parent's registrations; its own registrations are disposed with it.
        /// </summary>
        IDependencyInjectionContainer CreateChildContainer();
    }
}
