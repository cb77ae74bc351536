using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Norlebex.General.Core;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Converters
{
    /// <summary>
    /// IMultiValueConverter implementation that allows to either specify the format in the converter or in the bound values.
    /// </summary>
    /// <example>
    /// <code>
    /// &lt;Binding.Converter>
    /// &lt;StringFormatConverter StaticFormatString="Format String {0}, {1}" />
    /// &lt;/Binding.Converter>
    /// </code>
    /// </example>
    /// <example>
    /// <code>
    /// &lt;MultiBinding>
    /// &lt;MultiBinding.Converter>
    /// &lt;StringFormatConverter />
    /// &lt;/MultiBinding.Converter>
    /// &lt;Binding Path="Lorem"/>
    /// &lt;Binding Path="Ipsum"/>
    /// &lt;Binding Path="Dolor"/>
    /// &lt;/MultiBinding>
    /// </code>
    /// </example>
    public class StringFormatConverter : ValueConverterMarkupExtensionBase, IMultiValueConverter
    {
        /// <summary>
        /// Gets or sets the format string.
        /// </summary>
        /// <value>
        /// The static format string.
        /// </value>
        public string StaticFormatString { get; set; }

        /// <summary>
        /// Controls whether unset values are replaced by <see cref="string.Empty" /> or are resulting in a <see cref="Binding.DoNothing" />.
        /// </summary>
        /// <value>
        /// If <c>true</c> replace with <see cref="string.Empty"/>, otherwise <see cref="Binding.DoNothing"/>.
        /// </value>
        public bool ReplaceUnsetValuesByEmptyString { get; set; }

        /// <inheritdoc/>
        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 0)
            {
                // A MultiBinding with no bindings gives an empty string.
                return string.Empty;
            }

            // A null or unset first value leaves the target unchanged. This also holds with
            // StaticFormatString, where the first value is only an argument.
            if (values[0] == null || values[0] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // Changes the passed array in place. Without this flag, unset arguments reach the
            // formatter as DependencyProperty.UnsetValue.
            if (ReplaceUnsetValuesByEmptyString)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] == DependencyProperty.UnsetValue)
                    {
                        values[i] = string.Empty;
                    }
                }
            }

            // Static format string
            if (!string.IsNullOrEmpty(StaticFormatString))
            {
                string result;
                // All values are arguments here, the first included. For example, "{0}, {1}" with
                // "a" and "b" gives "a, b". On failure the format string itself is shown.
                if (!Format.TryFormat(StaticFormatString, culture, out result, values))
                {
                    Trace.WriteLine(Format.Invariant("StringFormatConverter: Formatting of string '{0}' failed", this.StaticFormatString));
                    return this.StaticFormatString;
                }

                return result;
            }

            // Dynamic format string
            var parameters = new object[values.Length - 1];
            // Here the first value is the format and the rest are its arguments. For example, "{0}
            // of {1}" with 3 and 7 gives "3 of 7".
            Array.Copy(values, 1, parameters, 0, parameters.Length);

            for (int i = 0; i < parameters.Length; i++)
            {
                // Null and unset arguments always become empty in this mode, whatever
                // ReplaceUnsetValuesByEmptyString says.
                if (parameters[i] == DependencyProperty.UnsetValue || parameters[i] == null)
                {
                    parameters[i] = string.Empty;
                }
            }

            string resultString;
            if (!Format.TryFormat(values[0].ToString(), culture, out resultString, parameters))
            {
                Trace.WriteLine(Format.Invariant("StringFormatConverter: Formatting of string '{0}' failed", values[0]));
                // On failure the unformatted format text is shown.
                return values[0].ToString();
            }

            return resultString;
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
