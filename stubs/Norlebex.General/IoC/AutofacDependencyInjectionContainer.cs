// Stand-in for the maker's shared Norlebex.General library: the container, doing its work on Autofac.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using Autofac.Features.ResolveAnything;

namespace Norlebex.General.IoC
{
    /// <summary>
    /// Autofac cannot add registrations to a built container, so registrations are queued and each
    /// batch becomes a nested lifetime scope on the next Resolve. Resolving always goes through the
    /// innermost scope, which sees every earlier batch.
    /// </summary>
    internal sealed class AutofacDependencyInjectionContainer : IDependencyInjectionContainer
    {
        private readonly object _sync = new object();
        private readonly ParameterRules _rules;
        private readonly Stack<ILifetimeScope> _scopes = new Stack<ILifetimeScope>();
        private readonly List<Action<ContainerBuilder>> _pending = new List<Action<ContainerBuilder>>();
        private bool _disposed;

        public AutofacDependencyInjectionContainer()
        {
            _rules = new ParameterRules();
            var builder = new ContainerBuilder();
            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource(IsResolvableWithoutRegistration));
            Configure(builder);
            _scopes.Push(builder.Build());
        }

        private AutofacDependencyInjectionContainer(AutofacDependencyInjectionContainer parent)
        {
            _rules = parent._rules;
            _scopes.Push(parent.CurrentScope().BeginLifetimeScope(Configure));
        }

        private static bool IsResolvableWithoutRegistration(Type type)
        {
            // Framework types (string, collections, dispatchers, ...) are never built by guessing a constructor.
            return !type.IsValueType && !type.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(type)
                   && (type.Namespace == null || !type.Namespace.StartsWith("System") && !type.Namespace.StartsWith("Microsoft"));
        }

        private void Configure(ContainerBuilder builder)
        {
            builder.RegisterInstance(this).As<IDependencyInjectionContainer>().ExternallyOwned();
            builder.RegisterModule(new ParameterRulesModule(_rules));
        }

        private ILifetimeScope CurrentScope()
        {
            lock (_sync)
            {
                if (_disposed) throw new ObjectDisposedException(GetType().Name);
                if (_pending.Count > 0)
                {
                    var batch = _pending.ToList();
                    _pending.Clear();
                    _scopes.Push(_scopes.Peek().BeginLifetimeScope(builder =>
                    {
                        builder.RegisterModule(new ParameterRulesModule(_rules));
                        foreach (var registration in batch) registration(builder);
                    }));
                }
                return _scopes.Peek();
            }
        }

        private void Register(Action<ContainerBuilder> registration)
        {
            lock (_sync)
            {
                if (_disposed) throw new ObjectDisposedException(GetType().Name);
                _pending.Add(registration);
            }
        }

        public void RegisterNamedDependencyAttribute<TAttribute>(Func<TAttribute, string> nameSelector)
            where TAttribute : Attribute
        {
            _rules.AddNamedDependencyAttribute(nameSelector);
        }

        public void RegisterTypeBasedDependencyAttribute<TAttribute>(Func<TAttribute, Type, string> nameSelector)
            where TAttribute : Attribute
        {
            _rules.AddTypeBasedDependencyAttribute(nameSelector);
        }

        public void RegisterNamedInitializationMapping<TFrom, TTo>()
            where TTo : TFrom, NamedInitialization.INamedInitialization
        {
            _rules.AddNamedInitializationMapping(typeof(TFrom), typeof(TTo));
        }

        public void RegisterSingleton<TTo>()
        {
            Register(b => b.RegisterType<TTo>().AsSelf().SingleInstance());
        }

        public void RegisterSingleton<TFrom, TTo>()
        {
            Register(b => b.RegisterType<TTo>().As<TFrom>().SingleInstance());
        }

        public void RegisterSingleton<TFrom, TTo>(Action<TTo> initializeCallback)
        {
            Register(b => b.RegisterType<TTo>().As<TFrom>().SingleInstance().OnActivated(e => initializeCallback(e.Instance)));
        }

        public void RegisterSingleton<TFrom, TTo>(string name, Action<TTo> initializeCallback)
        {
            Register(b => b.RegisterType<TTo>().Named<TFrom>(name).SingleInstance().OnActivated(e => initializeCallback(e.Instance)));
        }

        public void RegisterSingletonInstance<T>(T instance)
        {
            Register(b => b.RegisterInstance((object)instance).As<T>());
        }

        public void RegisterExternallyControlledInstance<T>(T instance)
        {
            Register(b => b.RegisterInstance((object)instance).As<T>().ExternallyOwned());
        }

        public void RegisterType<TFrom, TTo>()
        {
            Register(b => b.RegisterType<TTo>().As<TFrom>().InstancePerDependency());
        }

        public T Resolve<T>()
        {
            return CurrentScope().Resolve<T>();
        }

        public IDependencyInjectionContainer CreateChildContainer()
        {
            return new AutofacDependencyInjectionContainer(this);
        }

        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed) return;
                _disposed = true;
                while (_scopes.Count > 0) _scopes.Pop().Dispose();
            }
        }

        /// <summary>
        /// Adds the parameters the attributes and named-initialization mappings supply to every
        /// component's constructor.
        /// </summary>
        private sealed class ParameterRulesModule : Module
        {
            private readonly ParameterRules _rules;

            public ParameterRulesModule(ParameterRules rules)
            {
                _rules = rules;
            }

            protected override void AttachToComponentRegistration(IComponentRegistryBuilder componentRegistry, IComponentRegistration registration)
            {
                registration.PipelineBuilding += (sender, pipeline) =>
                    pipeline.Use(PipelinePhase.ParameterSelection, (context, next) =>
                    {
                        context.ChangeParameters(context.Parameters.Concat(new Parameter[] { _rules.Parameter }));
                        next(context);
                    });
            }
        }
    }
}
