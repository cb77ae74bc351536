// Stand-in for the maker's shared Norlebex.General.Presentation library: visual tree ancestor search.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Norlebex.General.Presentation
{
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T, the element itself excluded; null when there is none.
        /// </summary>
        public static T FindVisualAncestor<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            var current = GetVisualParent(dependencyObject);
            while (current != null)
            {
                var match = current as T;
                if (match != null)
                {
                    return match;
                }

                current = GetVisualParent(current);
            }

            return null;
        }

        /// <summary>
        /// The ancestor of type T closest to the root, the element itself excluded; null when there is none.
        /// </summary>
        public static T FindTopMostVisualAncestor<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            T result = null;
            var current = GetVisualParent(dependencyObject);
            while (current != null)
            {
                var match = current as T;
                if (match != null)
                {
                    result = match;
                }

                current = GetVisualParent(current);
            }

            return result;
        }

        private static DependencyObject GetVisualParent(DependencyObject dependencyObject)
        {
            if (dependencyObject is Visual || dependencyObject is Visual3D)
            {
                return VisualTreeHelper.GetParent(dependencyObject);
            }

            // Content elements (Run, Paragraph …) have no visual parent; go through the logical one.
            return dependencyObject == null ? null : LogicalTreeHelper.GetParent(dependencyObject);
        }
    }
}
