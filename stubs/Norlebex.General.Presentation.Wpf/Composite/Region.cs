// Stand-in for the maker's shared Norlebex.General.Presentation library: the region that region adapters bind controls to.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Composite
{
    public class Region : IRegion, INotifyPropertyChanged
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();
        private object _activeView;

        public Region(string name)
        {
            Name = Guard.ArgumentNotNull(name, "name");
            Views = new ReadOnlyObservableCollection<object>(_views);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public ReadOnlyObservableCollection<object> Views { get; }

        public object ActiveView
        {
            get { return _activeView; }
        }

        public void Add(object view)
        {
            Guard.ArgumentNotNull(view, "view");
            if (_views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in region " + Name + ".");
            }

            _views.Add(view);
        }

        public void Add(object view, string viewName)
        {
            Guard.ArgumentNotNull(viewName, "viewName");
            if (_namedViews.ContainsKey(viewName))
            {
                throw new InvalidOperationException("Region " + Name + " already has a view named " + viewName + ".");
            }

            Add(view);
            _namedViews.Add(viewName, view);
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in region " + Name + ".", "view");
            }

            _activeView = view;
            PropertyChanged.Notify(this, "ActiveView");
        }

        public object GetView(string viewName)
        {
            object view;
            return _namedViews.TryGetValue(viewName, out view) ? view : null;
        }
    }
}
