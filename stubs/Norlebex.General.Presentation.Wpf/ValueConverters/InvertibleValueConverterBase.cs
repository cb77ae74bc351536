// Stand-in for the maker's shared Norlebex.General.Presentation library: converter base with an Invert switch.
namespace Norlebex.General.Presentation.ValueConverters
{
    public abstract class InvertibleValueConverterBase : ValueConverterMarkupExtensionBase
    {
        /// <summary>
        /// When true the subclass negates its boolean result.
        /// </summary>
        public bool Invert { get; set; }
    }
}
