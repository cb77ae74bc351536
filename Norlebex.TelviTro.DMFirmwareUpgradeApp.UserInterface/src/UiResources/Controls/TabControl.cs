/*
 * A WPF tab control that adds four double-valued content size properties and a public collection
 * of extra elements that become its logical children. The constructor subscribes to that
 * collection, and each Add, Remove or Reset attaches or detaches elements while a private list
 * mirrors what is attached. The LogicalChildren enumerator yields the base children through
 * LogicalChildrenHelper and then the extra elements. Item changes are also passed to that helper
 * after the base class handles them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Norlebex.General.Presentation;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.UiResources.Controls
{
    /// <summary>
    /// Tab control that can hold extra elements as logical children, so they join the logical tree
    /// without being tabs.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        /// <summary>
        /// All four content size limits default to 0.
        /// </summary>
        public static readonly DependencyProperty ContentMinWidthProperty =
            DependencyProperty.Register("ContentMinWidth", typeof (double), typeof (TabControl),
                                        new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Registered with metadata that has no layout flags or callbacks, so setting it does not
        /// request a new measure by itself and any double is accepted.
        /// </summary>
        public static readonly DependencyProperty ContentMinHeightProperty =
            DependencyProperty.Register("ContentMinHeight", typeof (double), typeof (TabControl),
                                        new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty ContentMaxWidthProperty =
            DependencyProperty.Register("ContentMaxWidth", typeof (double), typeof (TabControl),
                                        new FrameworkPropertyMetadata((double) 0.0));

        public static readonly DependencyProperty ContentMaxHeightProperty =
            DependencyProperty.Register("ContentMaxHeight", typeof (double), typeof (TabControl),
                                        new FrameworkPropertyMetadata((double) 0.0));

        /// <summary>
        /// Created once in the constructor and never replaced, so callers always work with the same
        /// instance that has the change handler.
        /// </summary>
        private readonly ObservableCollection<FrameworkElement> _additionalLogicalChildren;
        /// <summary>
        /// Records what was actually passed to AddLogicalChild. A Reset event from Clear carries no
        /// OldItems, so this list is the only way to know which elements to detach.
        /// </summary>
        private readonly List<object> _attachedLogicalChildren = new List<object>();

        public TabControl()
        {
            _additionalLogicalChildren = new ObservableCollection<FrameworkElement>();
            // Subscribing here, before the getter can hand out the collection, ensures no addition
            // goes unseen.
            _additionalLogicalChildren.CollectionChanged += OnAdditionalLogicalChildrenChanged;
        }

        public double ContentMinWidth
        {
            get { return (double)GetValue(ContentMinWidthProperty); }
            set { SetValue(ContentMinWidthProperty, value); }
        }

        public double ContentMinHeight
        {
            get { return (double)GetValue(ContentMinHeightProperty); }
            set { SetValue(ContentMinHeightProperty, value); }
        }

        public double ContentMaxWidth
        {
            get { return (double)GetValue(ContentMaxWidthProperty); }
            set { SetValue(ContentMaxWidthProperty, value); }
        }

        public double ContentMaxHeight
        {
            get { return (double)GetValue(ContentMaxHeightProperty); }
            set { SetValue(ContentMaxHeightProperty, value); }
        }

        /// <summary>
        /// Adding an element here makes it a logical child of this control, and removing it
        /// detaches it.
        /// </summary>
        public ObservableCollection<FrameworkElement> AdditionalLogicalChildren
        {
            get { return _additionalLogicalChildren; }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base class runs first so its own handling of the change is finished before
            // logical children are adjusted.
            base.OnItemsChanged(e);
            // Keeps item logical children in step with Items, after the base class has processed
            // the change.
            LogicalChildrenHelper.AddOrRemoveLogicalChildren(this, e, AddLogicalChild, RemoveLogicalChild);
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                // Yields the base children first, then the additional ones. Null entries are
                // skipped.
                var baseEnumerator = LogicalChildrenHelper.GetLogicalChildren(this, base.LogicalChildren);
                while (baseEnumerator.MoveNext())
                {
                    yield return baseEnumerator.Current;
                }
                // A dynamic collection, so elements added after enumeration starts may or may not
                // appear in that pass.
                foreach (var logicalChild in _additionalLogicalChildren)
                {
                    if (logicalChild != null)
                    {
                        yield return logicalChild;
                    }
                }
            }
        }

        /// <summary>
        /// Only Add, Remove and Reset change the logical tree. Other collection actions are ignored here.
        /// </summary>
        private void OnAdditionalLogicalChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var addedItem in e.NewItems)
                    {
                        AddLogicalChild(addedItem);
                        // The mirror gets one entry per element added, in the same order as the
                        // additions.
                        _attachedLogicalChildren.Add(addedItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removedItem in e.OldItems)
                    {
                        RemoveLogicalChild(removedItem);
                        // List.Remove drops only the first matching entry, which pairs one removal
                        // with one earlier addition.
                        _attachedLogicalChildren.Remove(removedItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Detaches everything recorded as attached, because the Reset arguments do not
                    // list the removed elements.
                    foreach (var attachedItem in _attachedLogicalChildren)
                    {
                        RemoveLogicalChild(attachedItem);
                    }
                    _attachedLogicalChildren.Clear();
                    // Re-attaches whatever the collection still holds after the reset. After Clear
                    // it is empty, so the control ends with no extra logical children and an empty
                    // mirror.
                    foreach (var currentItem in _additionalLogicalChildren)
                    {
                        AddLogicalChild(currentItem);
                        _attachedLogicalChildren.Add(currentItem);
                    }
                    break;
            }
        }
    }
}
