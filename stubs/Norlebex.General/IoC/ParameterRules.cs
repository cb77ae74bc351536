// Stand-in for the maker's shared Norlebex.General library: how the container fills attributed and named-initialised parameters.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Norlebex.General.IoC.NamedInitialization;

namespace Norlebex.General.IoC
{
    internal sealed class ParameterRules
    {
        private readonly ConcurrentDictionary<Type, Type> _namedInitializationMappings = new ConcurrentDictionary<Type, Type>();
        private readonly List<Func<ParameterInfo, string>> _namedDependencySelectors = new List<Func<ParameterInfo, string>>();
        private readonly List<Func<ParameterInfo, Type, string>> _typeBasedNameSelectors = new List<Func<ParameterInfo, Type, string>>();

        public ParameterRules()
        {
            Parameter = new ResolvedParameter(CanSupply, Supply);
        }

        public Parameter Parameter { get; }

        public void AddNamedDependencyAttribute<TAttribute>(Func<TAttribute, string> nameSelector)
            where TAttribute : Attribute
        {
            lock (_namedDependencySelectors)
            {
                _namedDependencySelectors.Add(p =>
                {
                    var attribute = p.GetCustomAttribute<TAttribute>();
                    return attribute == null ? null : nameSelector(attribute);
                });
            }
        }

        public void AddTypeBasedDependencyAttribute<TAttribute>(Func<TAttribute, Type, string> nameSelector)
            where TAttribute : Attribute
        {
            lock (_typeBasedNameSelectors)
            {
                _typeBasedNameSelectors.Add((p, consumer) =>
                {
                    var attribute = p.GetCustomAttribute<TAttribute>();
                    return attribute == null ? null : nameSelector(attribute, consumer);
                });
            }
        }

        public void AddNamedInitializationMapping(Type from, Type to)
        {
            _namedInitializationMappings[from] = to;
        }

        private string GetDependencyName(ParameterInfo parameter)
        {
            lock (_namedDependencySelectors)
            {
                return _namedDependencySelectors.Select(s => s(parameter)).FirstOrDefault(n => n != null);
            }
        }

        private bool CanSupply(ParameterInfo parameter, IComponentContext context)
        {
            return _namedInitializationMappings.ContainsKey(parameter.ParameterType) || GetDependencyName(parameter) != null;
        }

        private object Supply(ParameterInfo parameter, IComponentContext context)
        {
            var dependencyName = GetDependencyName(parameter);
            if (dependencyName != null)
                return context.ResolveNamed(dependencyName, parameter.ParameterType);

            // A new instance per parameter, named after the attribute or else the consuming type.
            var consumer = parameter.Member.DeclaringType;
            string name;
            lock (_typeBasedNameSelectors)
            {
                name = _typeBasedNameSelectors.Select(s => s(parameter, consumer)).FirstOrDefault(n => n != null);
            }
            var instance = (INamedInitialization)context.Resolve(_namedInitializationMappings[parameter.ParameterType]);
            instance.Initialize(name ?? consumer.FullName);
            return instance;
        }
    }
}
