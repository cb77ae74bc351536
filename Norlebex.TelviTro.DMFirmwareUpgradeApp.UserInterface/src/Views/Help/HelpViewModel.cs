/*
 * Backs the help tab. It exposes the translation manager and lets the view read and switch the
 * current language through it. It offers three fixed cultures to choose from and supplies the
 * tab's translated title and icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Norlebex.General.Presentation.Localization;

// ReSharper disable once CheckNamespace
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help
{
    /// <inheritdoc />
    public class HelpViewModel : IHelpViewModel
    {
        private readonly ITranslationManager _translationManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="HelpViewModel" /> class.
        /// </summary>
        /// <param name="translationManager">The translation manager.</param>
        public HelpViewModel(ITranslationManager translationManager)
        {
            // Not checked for null; a null manager first fails when a property that uses it is
            // read.
            _translationManager = translationManager;
        }

        /// <inheritdoc />
        public ITranslationManager TranslationManager
        {
            get { return _translationManager; }
        }

        /// <inheritdoc />
        public IFormatProvider Language
        {
            get { return _translationManager.Language; }
            // The setter casts to CultureInfo, so any other IFormatProvider throws
            // InvalidCastException. A null value passes the cast and reaches ChangeLanguage as
            // null.
            set { _translationManager.ChangeLanguage((CultureInfo)value); }
        }

        /// <inheritdoc />
        public IEnumerable<CultureInfo> AvailableLanguages
        {
            // An iterator: each enumeration builds new CultureInfo objects, always in the order
            // de-DE, fr-FR, en-US.
            get
            {
                yield return new CultureInfo("de-DE");
                yield return new CultureInfo("fr-FR");
                yield return new CultureInfo("en-US");
            }
        }

        #region IMainScreenViewModel Members

        /// <inheritdoc />
        public string Title
        {
            // Translated again on every read rather than cached, then turned into a string.
            get { return _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.Help.HelpView.Header").ToString(); }
        }

        /// <inheritdoc />
        public MainTabIcon TabIcon
        {
            get { return MainTabIcon.Help; }
        }
        #endregion
    }
}
