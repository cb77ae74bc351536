// Stand-in for the maker's shared Norlebex.General library: collection helpers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Norlebex.General.Core.Collections
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static IReadOnlyCollection<T> ToReadOnly<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyCollection<T>(source.ToList());
        }
    }
}
