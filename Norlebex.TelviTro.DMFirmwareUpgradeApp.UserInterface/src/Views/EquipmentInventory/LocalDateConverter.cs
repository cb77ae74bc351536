/*
 * Converts nullable dates to and from text for the inventory grid's date columns, using the
 * short-date pattern of the culture that was current when the type was first used. Null maps to
 * null in both directions, and text that cannot be parsed converts back to null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// Converter to use the local short-date format to show time-less dates in the inventory datagrid.
    /// </summary>
    [ValueConversion(typeof(DateTime?), typeof(string))]
    public class LocalDateConverter : IValueConverter
    {
        /// <summary>
        /// Captured once, when the type is initialised; the culture argument passed to Convert and
        /// ConvertBack is ignored.
        /// </summary>
        private static readonly DateTimeFormatInfo Format = CultureInfo.CurrentCulture.DateTimeFormat;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            return ((DateTime) value).ToString(Format.ShortDatePattern, Format);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                return DateTime.Parse((String) value, Format);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
