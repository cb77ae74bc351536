// Stand-in for the maker's shared Norlebex.General library: argument checks as extension methods.
using System;

namespace Norlebex.General.Core
{
    public static class ObjectExtensions
    {
        public static T ArgumentNotNull<T>(this T value, string paramName)
        {
            return Guard.ArgumentNotNull(value, paramName);
        }

        public static string ArgumentNotNullOrEmpty(this string value, string paramName)
        {
            if (string.IsNullOrEmpty(Guard.ArgumentNotNull(value, paramName)))
                throw new ArgumentException("Value must not be empty.", paramName);
            return value;
        }
    }
}
