using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Binding that creates a newline delimited String of the translated ValidationError.ErrorContent values on the bound UI element.
    /// IMPORTANT: The TranslationBinding.DefaultTranslationContext Binding must be set to the DataContext of the UI Element using the binding.
    /// </summary>
    public class ValidationErrorTranslateBinding : MultiBinding, IMultiValueConverter
    {
        /// <summary>
        /// Prefix for the resource key that must be added in front of the key of the error message that is returned by the binding.
        /// </summary>
        private const string ResourceKeyPrefix = "ApplicationPlatform.UserInterface.Validation.";

        /// <summary>
        /// Initializes a new instance of the ValidationErrorTranslateBinding class.
        /// </summary>
        /// <param name="errorListBinding">Binding to the ReadOnlyObservableCollection of the errors of a UI element: <code>"(Validation.Errors)"</code></param>
        public ValidationErrorTranslateBinding(Binding errorListBinding)
        {
            // This binding is its own converter, so Convert below receives the values of the three
            // bindings added here.
            this.Converter = this;

            // The order is fixed: Convert reads index 0 as the translation context and index 1 as
            // the error list.
            this.Bindings.Add(TranslationContextBinding.DefaultTranslationContext);
            this.Bindings.Add(errorListBinding);
            // Convert never reads this value. The count changes when errors are added or removed
            // while the collection reference stays the same, and that change makes the
            // MultiBinding call Convert again.
            var errorCountBinding = new Binding("(Validation.Errors).Count");
            // Reads the count from the same source as the error list. With none of the three set,
            // the path resolves against the DataContext.
            if (errorListBinding.Source != null)
            {
                errorCountBinding.Source = errorListBinding.Source;
            }
            else if (errorListBinding.RelativeSource != null)
            {
                errorCountBinding.RelativeSource = errorListBinding.RelativeSource;
            }
            else if (errorListBinding.ElementName != null)
            {
                errorCountBinding.ElementName = errorListBinding.ElementName;
            }

            this.Bindings.Add(errorCountBinding);
        }

        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                // Returns the array itself rather than a string.
                return values;
            }

            var translationContext = values[0] as ITranslationContext;
            var errors = values[1] as ReadOnlyObservableCollection<ValidationError>;
            string result = string.Empty;
            
            if(errors == null || translationContext == null)
            {
                return result;
            }

            // One line per error, in the order of the collection.
            return string.Join(Environment.NewLine, errors
                .Select(e => ConvertError(translationContext, e.ErrorContent as string))
                .ToArray());
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expects "Key;unused;arg0;arg1…", and the second field is skipped. For example,
        /// "Range;x;1;10" translates ApplicationPlatform.UserInterface.Validation.Range and fills
        /// {0} with 1 and {1} with 10. Null or non-string content gives an empty line.
        /// </summary>
        private static string ConvertError(ITranslationContext translationContext, string delimitedText)
        {
            if (string.IsNullOrEmpty(delimitedText))
            {
                return "";
            }

            try
            {
                var values = delimitedText.Split(';');
                if (values.Length < 2)
                {
                    // Text without a semicolon is shown untranslated.
                    return delimitedText;
                }

                var param = new object[values.Length - 2];
                for (int i = 2; i < values.Length; ++i)
                {
                    param[i - 2] = values[i];
                }

                var desc = translationContext.Translate(ResourceKeyPrefix + values[0]);

                return String.Format(CultureInfo.CurrentCulture, desc, param);
            }
            catch
            {
                // Any failure in translation or formatting falls back to the raw text.
                return delimitedText;
            }
        }
    }
}
