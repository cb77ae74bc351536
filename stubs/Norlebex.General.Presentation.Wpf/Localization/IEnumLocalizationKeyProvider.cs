// Stand-in for the maker's shared Norlebex.General.Presentation library: maps enum values to resource keys.
namespace Norlebex.General.Presentation.Localization
{
    public interface IEnumLocalizationKeyProvider
    {
        string GetEnumValueLocalizationKey(object enumValue, EnumTranslationType translationType, string alternativeMeaning);
    }
}
