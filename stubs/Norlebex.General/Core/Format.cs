// Stand-in for the maker's shared Norlebex.General library: string formatting helpers.
using System;
using System.Globalization;

namespace Norlebex.General.Core
{
    public static class Format
    {
        public static string Invariant(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static bool TryFormat(string format, IFormatProvider provider, out string result, params object[] args)
        {
            try
            {
                result = string.Format(provider, format, args);
                return true;
            }
            catch (FormatException)
            {
                result = null;
                return false;
            }
        }
    }
}
