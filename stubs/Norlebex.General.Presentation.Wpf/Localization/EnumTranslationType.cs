// Stand-in for the maker's shared Norlebex.General.Presentation library: which text of an enum value is wanted.
namespace Norlebex.General.Presentation.Localization
{
    public enum EnumTranslationType
    {
        Default,
        Description,
        DescriptionTitle,
        Short
    }
}
