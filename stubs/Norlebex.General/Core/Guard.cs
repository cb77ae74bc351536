// Stand-in for the maker's shared Norlebex.General library: argument and state checks.
using System;

namespace Norlebex.General.Core
{
    public static class Guard
    {
        public static T ArgumentNotNull<T>(T value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
            return value;
        }

        public static T ValueNotNull<T>(T value)
        {
            if (value == null) throw new InvalidOperationException("Value must not be null.");
            return value;
        }

        public static void AssertIsTrue(bool condition)
        {
            if (!condition) throw new InvalidOperationException("Assertion failed.");
        }
    }
}
