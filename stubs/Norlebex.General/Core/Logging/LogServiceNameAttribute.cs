// Stand-in for the maker's shared Norlebex.General library: names the log service injected into a parameter.
using System;

namespace Norlebex.General.Core.Logging
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class LogServiceNameAttribute : Attribute
    {
        /// <summary>
        /// Without a type the container names the log service after the consuming type.
        /// </summary>
        public LogServiceNameAttribute()
        {
        }

        public LogServiceNameAttribute(Type type)
        {
            ExplicitName = type?.FullName;
        }

        public string ExplicitName { get; }
    }
}
