using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility.Wizards
{
    /// <summary>
    ///     Converter testing if the source list contains a given element. Converts 'true' to <see cref="Visibility.Visible" />,
    ///     'false' to <see cref="Visibility.Collapsed" />.
    /// </summary>
    public class ListContaintsToVisibilityConverter : ValueConverterMarkupExtensionBase, IValueConverter
    {
        /// <summary>
        /// Fixed at construction, so one converter instance always searches for the same element.
        /// </summary>
        private readonly object _elementToFind;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListContaintsToVisibilityConverter" /> class.
        /// </summary>
        /// <param name="elementToFind">The element to find.</param>
        public ListContaintsToVisibilityConverter(object elementToFind)
        {
            _elementToFind = elementToFind;
        }

        #region IValueConverter Members

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-enumerable value collapses instead of throwing. A string is
            // IEnumerable, so it is searched character by character.
            IEnumerable list = value as IEnumerable;
            if (list == null)
            {
                return Visibility.Collapsed;
            }

            // Cast<object> lets any non-generic collection be searched. Each item's Equals is
            // compared with the element, and Any stops at the first match.
            bool result = list.Cast<object>().Any(x => x.Equals(_elementToFind));
            if (result)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A TwoWay binding fails on write-back.
            throw new NotSupportedException();
        }
        #endregion
    }
}
