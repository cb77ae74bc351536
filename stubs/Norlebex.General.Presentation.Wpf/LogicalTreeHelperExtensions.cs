// Stand-in for the maker's shared Norlebex.General.Presentation library: logical tree ancestor search.
using System.Windows;

namespace Norlebex.General.Presentation
{
    public static class LogicalTreeHelperExtensions
    {
        /// <summary>
        /// The nearest logical ancestor of type T, the element itself excluded; null when there is none.
        /// </summary>
        public static T FindLogicalAncestor<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            var current = dependencyObject == null ? null : LogicalTreeHelper.GetParent(dependencyObject);
            while (current != null)
            {
                var match = current as T;
                if (match != null)
                {
                    return match;
                }

                current = LogicalTreeHelper.GetParent(current);
            }

            return null;
        }
    }
}
