/*
 * Mirrors the translation manager's current culture as a bindable Language property. It copies the
 * culture once at construction and again on every LanguageChanged event, and raises
 * PropertyChanged for Language each time.
 */
using System.ComponentModel;
using System.Globalization;

using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.Chinook.UserInterface.Common.Localization
{
    public class LanguageInfo : INotifyPropertyChanged
    {
        private CultureInfo _language;

        public LanguageInfo(ITranslationManager translationManager)
        {
            TranslationManager = Guard.ArgumentNotNull(translationManager, "translationManager");

            TranslationManager.LanguageChanged += (s, e) => UpdateLanguage();
            // The initial copy means Language already holds the manager's culture before any
            // change event arrives.
            UpdateLanguage();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo Language
        {
            get { return _language; }
        }

        public ITranslationManager TranslationManager { get; private set; }

        private void UpdateLanguage()
        {
            _language = TranslationManager.Language;
            PropertyChanged.Notify(this, "Language");
        }
    }
}
