/*
 * Compares two bound values as doubles with a configurable operator, the first value on the left,
 * and returns the bool result, flipped when Invert is set. Anything that cannot be compared yields
 * DependencyProperty.UnsetValue. ZeroToBoolConverter reuses it with zero as the right operand.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Converters
{
    /// <summary>
    /// IMultiValueConverter converting two numeric values into boolean by comparing with <see cref="EqualityOperator" />.
    /// The first value is to the left of the equality operator.
    /// </summary>
    public class NumericComparisonToBoolMultiConverter : InvertibleValueConverterBase, IMultiValueConverter
    {
        public NumericComparisonToBoolMultiConverter()
        {
            this.EqualityOperator = Norlebex.TelviTro.Platform.Library.Presentation.Converters.EqualityOperator.EqualTo;
        }

        public NumericComparisonToBoolMultiConverter(EqualityOperator equalityOperator)
        {
            this.EqualityOperator = equalityOperator;
        }

        public EqualityOperator EqualityOperator { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Accepts bool or object targets; any other target type throws rather than returning a
            // value.
            if (!targetType.IsAssignableFrom(typeof(bool)))
            {
                throw new NotSupportedException("Only target type bool supported");
            }

            // Fewer than two values, or a null in either slot, gives UnsetValue, so the binding
            // uses its fallback instead of showing false.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
            {
                return DependencyProperty.UnsetValue;
            }

            double doubleValue;
            // Each value is parsed from its ToString text under current-culture rules, so numbers
            // and numeric strings compare alike; e.g. 3 and "5" with LessThan give true.
            bool isDouble = double.TryParse(values[0].ToString(), out doubleValue);

            double compareToDoubleValue;
            bool isCompareToDouble = double.TryParse(values[1].ToString(), out compareToDoubleValue);

            if (isDouble && isCompareToDouble)
            {
                bool result = false;
                switch (this.EqualityOperator)
                {
                    case EqualityOperator.LessThanOrEqualTo:
                        result = doubleValue <= compareToDoubleValue;
                        break;
                    case EqualityOperator.LessThan:
                        result = doubleValue < compareToDoubleValue;
                        break;
                    case EqualityOperator.EqualTo:
                        // Exact double equality, so 0.1 + 0.2 against 0.3 gives false.
                        result = doubleValue == compareToDoubleValue;
                        break;
                    case EqualityOperator.GreaterThan:
                        result = doubleValue > compareToDoubleValue;
                        break;
                    case EqualityOperator.GreaterThanOrEqualTo:
                        result = doubleValue >= compareToDoubleValue;
                        break;
                    default:
                        // An operator value outside the five handled cases yields UnsetValue
                        // rather than false.
                        return DependencyProperty.UnsetValue;
                }

                // Invert applies only to a computed result, never to UnsetValue.
                if (this.Invert)
                {
                    result = !result;
                }

                return result;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
