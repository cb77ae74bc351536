/*
 * Multi-value converter that turns a progress value into a Thickness. It places the unfilled part
 * of the bar as a margin on the right for LeftToRight, or on the left otherwise. It is one-way
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class ProgressToMarginConverter : ValueConverterMarkupExtensionBase, IMultiValueConverter
    {
        /// <summary>
        /// values must arrive in this order: minimum, maximum, nullable value, orientation, bar
        /// width. A value of another type makes the cast throw.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double minimum = (double)values[0];
            double maximum = (double)values[1];
            Double? value = (Double?)values[2];
            HorizontalOrientation horizontalOrientation = (HorizontalOrientation)values[3];
            double barWidth = (double)values[4];

            // With no value, a zero Thickness is returned, so the bar is drawn at full width.
            if (!value.HasValue)
            {
                return new Thickness();
            }

            // For example, minimum 0, maximum 100, value 25 and width 200 give 200 − 25·200/100 =
            // 150.
            double rightMargin = barWidth - value.Value * barWidth / Math.Abs(maximum - minimum);

            // Margins below 2.8 are snapped to 0. For example, value 99 on width 200 gives 2, so
            // the bar is drawn full.
            if (rightMargin < 2.8)
            {
                rightMargin = 0d;
            }

            if (horizontalOrientation == HorizontalOrientation.LeftToRight)
            {
                return new Thickness(0, 0, rightMargin, 0);
            }
            else
            {
                return new Thickness(rightMargin, 0, 0, 0);
            }
        }

        /// <summary>
        /// Only one-way binding is supported; any ConvertBack call throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Not supported");
        }
    }
}
