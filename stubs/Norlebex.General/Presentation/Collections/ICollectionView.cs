// Stand-in for the maker's shared Norlebex.General library: a typed, WPF-free collection view with a current item.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Norlebex.General.Presentation.Collections
{
    public interface ICollectionView<out T> : IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        T CurrentItem { get; }
    }
}
