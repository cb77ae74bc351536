// Stand-in for the maker's shared Norlebex.General.Presentation library: source of translated texts.
using System.Globalization;

namespace Norlebex.General.Presentation.Localization
{
    public interface ITranslationProvider
    {
        /// <summary>
        /// False when no text exists for the key in this language or its parents.
        /// </summary>
        bool TryGetTranslation(string key, CultureInfo language, out string translation);
    }
}
