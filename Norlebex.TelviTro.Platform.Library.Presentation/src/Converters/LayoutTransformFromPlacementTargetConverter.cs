using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Norlebex.TelviTro.Platform.Library.Presentation.Helper;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Converters
{
    /// <summary>
    /// Converter that returns the LayoutTransform of the window referenced by the <see cref="ContextMenu.PlacementTarget"/>.
    /// </summary>
    public class LayoutTransformFromPlacementTargetConverter : ValueConverterMarkupExtensionBase, IValueConverter
    {
        #region IValueConverter implementation

        /// <summary>
        /// Gets the LayoutTransform from the owning window or top most user control of the passed dependency object.
        /// </summary>
        /// <param name="value">The dependency object.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The LayoutTransform.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dependencyObject = value as DependencyObject;
            if (dependencyObject == null)
            {
                // UnsetValue makes the target fall back to its default value.
                return DependencyProperty.UnsetValue;
            }

            // The nearest Window ancestor wins. The topmost UserControl is used only when no
            // Window is found.
            var owningWindow = dependencyObject.FindVisualAncestor<Window>();

            if (owningWindow == null)
            {
                var owningUserControl = dependencyObject.FindTopMostVisualAncestor<UserControl>();

                if (owningUserControl == null)
                {
                    return DependencyProperty.UnsetValue;
                }
                else
                {
                    // Returns whatever the attached LayoutTransform holds, which is null if it was
                    // never set.
                    return ScaleFactorHelper.GetLayoutTransform(owningUserControl);
                }
            }

            return ScaleFactorHelper.GetLayoutTransform(owningWindow);
        }
        #endregion

        #region IValueConverter implementation

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
