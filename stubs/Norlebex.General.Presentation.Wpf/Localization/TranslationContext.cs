// Stand-in for the maker's shared Norlebex.General.Presentation library: inherited language and translation context for a visual tree.
using System.Globalization;
using System.Windows;

namespace Norlebex.General.Presentation.Localization
{
    /// <summary>
    /// Set on a window, both values flow down to every element inside it.
    /// </summary>
    public static class TranslationContext
    {
        public static readonly DependencyProperty LanguageProperty = DependencyProperty.RegisterAttached(
            "Language", typeof(CultureInfo), typeof(TranslationContext),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty TranslationProviderProperty = DependencyProperty.RegisterAttached(
            "TranslationProvider", typeof(ITranslationContext), typeof(TranslationContext),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static CultureInfo GetLanguage(DependencyObject target)
        {
            return (CultureInfo)target.GetValue(LanguageProperty);
        }

        public static void SetLanguage(DependencyObject target, CultureInfo value)
        {
            target.SetValue(LanguageProperty, value);
        }

        public static ITranslationContext GetTranslationProvider(DependencyObject target)
        {
            return (ITranslationContext)target.GetValue(TranslationProviderProperty);
        }

        public static void SetTranslationProvider(DependencyObject target, ITranslationContext value)
        {
            target.SetValue(TranslationProviderProperty, value);
        }
    }
}
