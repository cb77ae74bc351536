// Stand-in for the maker's shared Norlebex.General.Presentation library: keeps extra logical children in step with a collection.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Norlebex.General.Presentation
{
    public static class LogicalChildrenHelper
    {
        /// <summary>
        /// Removes the old items whose logical parent is the owner and adds the new items that have
        /// no logical parent yet, through the owner's AddLogicalChild/RemoveLogicalChild.
        /// </summary>
        public static void AddOrRemoveLogicalChildren(FrameworkElement owner, NotifyCollectionChangedEventArgs e, Action<object> addLogicalChild, Action<object> removeLogicalChild)
        {
            if (e.OldItems != null)
            {
                foreach (var child in e.OldItems.OfType<DependencyObject>())
                {
                    if (LogicalTreeHelper.GetParent(child) == owner)
                    {
                        removeLogicalChild(child);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var child in e.NewItems.OfType<DependencyObject>())
                {
                    if (LogicalTreeHelper.GetParent(child) == null)
                    {
                        addLogicalChild(child);
                    }
                }
            }
        }

        /// <summary>
        /// The base children, or an empty enumerator when the base has none.
        /// </summary>
        public static IEnumerator GetLogicalChildren(FrameworkElement owner, IEnumerator baseChildren)
        {
            return baseChildren ?? Enumerable.Empty<object>().GetEnumerator();
        }
    }
}
