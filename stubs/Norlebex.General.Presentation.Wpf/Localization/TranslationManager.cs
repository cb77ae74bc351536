// Stand-in for the maker's shared Norlebex.General.Presentation library: current language plus lookup through a translation provider.
using System;
using System.Globalization;
using System.Threading;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Localization
{
    public class TranslationManager : ITranslationManager, ITranslationProvider
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IEnumLocalizationKeyProvider _enumLocalizationKeyProvider;
        private CultureInfo _language;

        /// <summary>
        /// Starts with the thread's UI culture.
        /// </summary>
        public TranslationManager(ITranslationProvider translationProvider, IEnumLocalizationKeyProvider enumLocalizationKeyProvider)
        {
            _translationProvider = Guard.ArgumentNotNull(translationProvider, "translationProvider");
            _enumLocalizationKeyProvider = Guard.ArgumentNotNull(enumLocalizationKeyProvider, "enumLocalizationKeyProvider");
            _language = Thread.CurrentThread.CurrentUICulture;
        }

        public event EventHandler LanguageChanged;

        public CultureInfo Language
        {
            get { return _language; }
        }

        /// <summary>
        /// Also makes the language the UI culture of the calling thread.
        /// </summary>
        public void ChangeLanguage(CultureInfo language)
        {
            _language = Guard.ArgumentNotNull(language, "language");
            Thread.CurrentThread.CurrentUICulture = language;
            LanguageChanged.Notify(this, EventArgs.Empty);
        }

        public string Translate(string key)
        {
            string translation;
            return TryGetTranslation(key, _language, out translation) ? translation : key;
        }

        public string TranslateEnum(object enumValue, EnumTranslationType translationType, string alternativeMeaning)
        {
            return Translate(_enumLocalizationKeyProvider.GetEnumValueLocalizationKey(enumValue, translationType, alternativeMeaning));
        }

        public bool TryGetTranslation(string key, CultureInfo language, out string translation)
        {
            return _translationProvider.TryGetTranslation(key, language, out translation);
        }
    }
}
