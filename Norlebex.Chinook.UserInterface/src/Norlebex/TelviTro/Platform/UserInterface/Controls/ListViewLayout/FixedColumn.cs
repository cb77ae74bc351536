using System.Windows;
using System.Windows.Controls;

namespace Norlebex.TelviTro.Platform.UserInterface.Controls.ListViewLayout
{
    /// <summary>Configures a column to use a fixed width.</summary>
    public sealed class FixedColumn : LayoutColumn
    {
        /// <summary>
        /// Never instantiated; the type only hosts the attached Width property and its static
        /// helpers.
        /// </summary>
        private FixedColumn()
        {
        }

        /// <summary>
        /// Returns the width of the fixed column for the given <see cref="DependencyObject"/>.
        /// </summary>
        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        /// <summary>
        /// Sets the width of the fixed column for the given <see cref="DependencyObject"/>.
        /// </summary>
        public static void SetWidth(DependencyObject obj, double width)
        {
            obj.SetValue(WidthProperty, width);
        }

        /// <summary>Gets whether a column is a fixed.</summary>
        public static bool IsFixedColumn(GridViewColumn column)
        {
            if (column == null) return false;
            // Fixed only when Width is set locally on the column as a double; a style value, a
            // binding or the default 0 does not count.
            return HasPropertyValue(column, WidthProperty);
        }

        /// <summary>Gets the fixed width of a column.</summary>
        public static double? GetFixedWidth(GridViewColumn column)
        {
            // Null when the column has no local Width; a null column throws here, whereas
            // IsFixedColumn returns false.
            return GetColumnWidth(column, WidthProperty);
        }

        /// <summary>Applies the given fixed width to the column.</summary>
        public static GridViewColumn ApplyWidth(GridViewColumn gridViewColumn, double width)
        {
            // Returns the same column so column setup can be chained.
            SetWidth(gridViewColumn, width);
            return gridViewColumn;
        }

        /// <summary>Property of a fixed-width column.</summary>
        /// <remarks>
        /// The property is registered to <see cref="FixedColumn"/> but all members are static.
        /// </remarks>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached(
                "Width",
                typeof(double),
                typeof(FixedColumn));
    }
}
