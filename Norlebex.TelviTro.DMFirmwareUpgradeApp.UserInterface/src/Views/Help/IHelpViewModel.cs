using Norlebex.General.Presentation.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help
{
    /// <summary>
    /// Defines POSSIBLE languages for the DM FU
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// French 
        /// </summary>
        FRA,
        /// <summary>
        /// German
        /// </summary>
        DEU,
        /// <summary>
        /// English
        /// </summary>
        ENU
    }


    /// <summary>
    /// This interface defines the model for the Help View
    /// </summary>
    public interface IHelpViewModel : IMainScreenViewModel
    {
        /// <summary>
        /// Injected TranslationManager
        /// </summary>
        ITranslationManager TranslationManager { get; }

        /// <summary>
        /// IFormatProvider representing selected language
        /// </summary>
         IFormatProvider Language { get; set; }

        /// <summary>
        /// Provides a list of the available languages.
        /// This list should be kept consistent with the
        /// Language enumeration.
        /// </summary>
        IEnumerable<CultureInfo> AvailableLanguages { get; }
    }
}
