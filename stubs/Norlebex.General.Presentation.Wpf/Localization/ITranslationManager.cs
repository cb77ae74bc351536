// Stand-in for the maker's shared Norlebex.General.Presentation library: the application's current language and its translations.
using System;
using System.Globalization;

namespace Norlebex.General.Presentation.Localization
{
    public interface ITranslationManager : ITranslationContext
    {
        CultureInfo Language { get; }

        event EventHandler LanguageChanged;

        void ChangeLanguage(CultureInfo language);

        /// <summary>
        /// The text for an enum value, under the key given by the enum localization key provider.
        /// </summary>
        string TranslateEnum(object enumValue, EnumTranslationType translationType, string alternativeMeaning);
    }
}
