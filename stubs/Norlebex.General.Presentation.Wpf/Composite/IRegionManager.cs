// Stand-in for the maker's shared Norlebex.General.Presentation library: access to the shell's regions by name.
namespace Norlebex.General.Presentation.Composite
{
    public interface IRegionManager
    {
        /// <summary>
        /// Looking up a name returns its region; a region not yet declared in XAML is created and
        /// keeps its views until a control takes it over.
        /// </summary>
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }
}
