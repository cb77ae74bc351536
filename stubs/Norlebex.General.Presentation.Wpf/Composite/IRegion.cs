// Stand-in for the maker's shared Norlebex.General.Presentation library: a named place in the shell that shows views.
using System.Collections.ObjectModel;

namespace Norlebex.General.Presentation.Composite
{
    public interface IRegion
    {
        string Name { get; }

        /// <summary>
        /// All views added, in order.
        /// </summary>
        ReadOnlyObservableCollection<object> Views { get; }

        /// <summary>
        /// The view last activated; null before any activation.
        /// </summary>
        object ActiveView { get; }

        void Add(object view);

        void Add(object view, string viewName);

        /// <summary>
        /// Makes an added view the active one. A view not in the region throws.
        /// </summary>
        void Activate(object view);

        /// <summary>
        /// The view added under this name, or null.
        /// </summary>
        object GetView(string viewName);
    }
}
