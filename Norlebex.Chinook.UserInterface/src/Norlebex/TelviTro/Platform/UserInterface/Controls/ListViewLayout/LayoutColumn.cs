/*
 * Gives column layout classes shared helpers that read a layout value set directly on a grid view
 * column. Only a local value whose runtime type equals the property's declared type counts. An
 * unset property reads as DependencyProperty.UnsetValue, which fails that test, so the helpers
 * yield false or null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Norlebex.TelviTro.Platform.UserInterface.Controls.ListViewLayout
{
    /// <summary>Base class for all column layout classes.</summary>
    public abstract class LayoutColumn
    {
        protected static bool HasPropertyValue(GridViewColumn column, DependencyProperty dp)
        {
            // A null column throws here, so callers that accept null, like
            // FixedColumn.IsFixedColumn, must check it first.
            if (column == null)
                throw new ArgumentNullException(nameof(column));

            object localProperty = column.ReadLocalValue(dp);
            if (localProperty != null && localProperty.GetType() == dp.PropertyType)
                return true;
            return false;
        }

        protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
                throw new ArgumentNullException(nameof(column));

            object localProperty = column.ReadLocalValue(dp);
            // The cast to double assumes dp is double-typed, as FixedColumn.WidthProperty is.
            if (localProperty != null && localProperty.GetType() == dp.PropertyType)
                return (double)localProperty;
            return null;
        }
    }
}
