using System;
using System.Globalization;
using System.Windows.Data;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Converters
{
    /// <summary>
    /// IValueConverter converting one numeric value into boolean using zero as right side of equality operator.
    /// </summary>
    public class ZeroToBoolConverter : InvertibleValueConverterBase, IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeroToBoolConverter"/> class.
        /// </summary>
        public ZeroToBoolConverter()
        {
            // Checks value == 0 unless told otherwise.
            this.EqualityOperator = Presentation.Converters.EqualityOperator.EqualTo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZeroToBoolConverter"/> class.
        /// </summary>
        /// <param name="equalityOperator">The equality operator.</param>
        public ZeroToBoolConverter(EqualityOperator equalityOperator)
        {
            this.EqualityOperator = equalityOperator;
        }

        /// <summary>
        /// Gets or sets the equality operator.
        /// </summary>
        /// <value>
        /// The equality operator.
        /// </value>
        public EqualityOperator EqualityOperator { get; set; }

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Failing here, before delegating, matches the check the multi converter makes.
            if (!targetType.IsAssignableFrom(typeof(bool)))
            {
                throw new NotSupportedException("Only target type bool supported");
            }

            // A new converter is built on each call, so changes to Invert or EqualityOperator
            // apply at the next conversion.
            var multiConverter = new NumericComparisonToBoolMultiConverter
            {
                Invert = this.Invert,
                EqualityOperator = this.EqualityOperator,
            };

            // The value is the left operand. With GreaterThan, 5 gives true because 5 > 0. A null
            // value gives UnsetValue.
            var values = new[] { value, 0 };

            return multiConverter.Convert(values, targetType, parameter, culture);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
