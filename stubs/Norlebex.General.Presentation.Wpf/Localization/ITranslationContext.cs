// Stand-in for the maker's shared Norlebex.General.Presentation library: translation of resource keys.
namespace Norlebex.General.Presentation.Localization
{
    public interface ITranslationContext
    {
        /// <summary>
        /// The text for the key in the current language; the key itself when no text is found.
        /// </summary>
        string Translate(string key);
    }
}
