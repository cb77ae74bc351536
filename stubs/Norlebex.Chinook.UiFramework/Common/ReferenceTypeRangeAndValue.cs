// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: a range of items and the value chosen from it,
// exposed as a collection view whose current item is the value.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Collections;

namespace Norlebex.Chinook.UiFramework.Common
{
    public class ReferenceTypeRangeAndValue<T> where T : class
    {
        private readonly View _view;

        public ReferenceTypeRangeAndValue(UpdatingState updatingState, T initialValue)
        {
            _view = new View(Guard.ArgumentNotNull(updatingState, "updatingState"), initialValue);
        }

        public ICollectionView<T> CollectionView => _view;

        /// <summary>
        /// Replaces the items and selects the value (which should be one of them, or null).
        /// </summary>
        public void Update(IEnumerable<T> range, T value)
        {
            _view.Update(range, value);
        }

        private sealed class View : ICollectionView<T>
        {
            private readonly UpdatingState _updatingState;
            private List<T> _items = new List<T>();
            private T _currentItem;

            public View(UpdatingState updatingState, T currentItem)
            {
                _updatingState = updatingState;
                _currentItem = currentItem;
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Settable for two-way binding; a selection the view sends while the range is being
            /// updated, or a cleared one (a list clears its selection when it loses its items, as
            /// when its page is left), is ignored.
            /// </summary>
            public T CurrentItem
            {
                get { return _currentItem; }
                set
                {
                    if (_updatingState.IsUpdating || value == null || ReferenceEquals(_currentItem, value)) return;
                    if (!_items.Contains(value)) return;
                    SetCurrentItem(value);
                }
            }

            public void Update(IEnumerable<T> range, T value)
            {
                using (_updatingState.MarkAsUpdating())
                {
                    _items = (range ?? Enumerable.Empty<T>()).ToList();
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    SetCurrentItem(value);
                }
            }

            private void SetCurrentItem(T value)
            {
                _currentItem = value;
                PropertyChanged.Notify(this, nameof(CurrentItem));
            }

            public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
