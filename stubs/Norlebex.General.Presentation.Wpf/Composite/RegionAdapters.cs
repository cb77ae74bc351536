// Stand-in for the maker's shared Norlebex.General.Presentation library: connect a region to the control that shows it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Norlebex.General.Presentation.Composite
{
    public interface IRegionAdapter
    {
        void Attach(IRegion region, DependencyObject regionTarget);
    }

    /// <summary>
    /// The control's Content is the region's active view.
    /// </summary>
    public class ContentControlRegionAdapter : IRegionAdapter
    {
        public void Attach(IRegion region, DependencyObject regionTarget)
        {
            BindingOperations.SetBinding(regionTarget, ContentControl.ContentProperty,
                new Binding("ActiveView") { Source = region, Mode = BindingMode.OneWay });
        }
    }

    /// <summary>
    /// The control's items are all views of the region.
    /// </summary>
    public class ItemsControlRegionAdapter : IRegionAdapter
    {
        public void Attach(IRegion region, DependencyObject regionTarget)
        {
            ((ItemsControl)regionTarget).ItemsSource = region.Views;
        }
    }

    /// <summary>
    /// The control's items are all views of the region; the selected one is the active view, and
    /// selecting an item activates it.
    /// </summary>
    public class SelectorRegionAdapter : IRegionAdapter
    {
        public void Attach(IRegion region, DependencyObject regionTarget)
        {
            var selector = (Selector)regionTarget;
            selector.ItemsSource = region.Views;
            BindingOperations.SetBinding(selector, Selector.SelectedItemProperty,
                new Binding("ActiveView") { Source = region, Mode = BindingMode.OneWay });
            selector.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == selector && selector.SelectedItem != null && selector.SelectedItem != region.ActiveView)
                {
                    region.Activate(selector.SelectedItem);
                }
            };
        }
    }
}
