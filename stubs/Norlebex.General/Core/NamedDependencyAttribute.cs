// Stand-in for the maker's shared Norlebex.General library: asks the container for a named registration.
using System;

namespace Norlebex.General.Core
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NamedDependencyAttribute : Attribute
    {
        public NamedDependencyAttribute(string instanceName)
        {
            InstanceName = instanceName;
        }

        public string InstanceName { get; }
    }
}
