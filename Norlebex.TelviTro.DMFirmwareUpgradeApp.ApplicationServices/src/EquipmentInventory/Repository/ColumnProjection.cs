/*
 * Describes one spreadsheet column: its position, its name, its value type and a function that
 * reads the column's value from an inventory item. Standard columns map to item properties and
 * show a spaced-out display name. Custom columns read from the item's CustomColumns dictionary and
 * show their name unchanged. DeriveProjection copies a standard column to a new position, which is
 * how a layout detected from a file reuses the standard definitions.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    using System;
    using System.Text.RegularExpressions;
    using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;

    public class ColumnProjection : IColumnDescriptor
    {
        private readonly int _columnIndex;
        private readonly string _columnName;
        private readonly ProjectionType _type;
        private readonly Func<IInventoryItem, object> _valueExtractor;
        private readonly bool _isCustomColumn;

        public static ColumnProjection CreateStandard(int columnIndex, string columnName, ProjectionType type, Func<IInventoryItem, object> valueExtractor)
        {
            return new ColumnProjection(columnIndex, columnName, type, valueExtractor, false);
        }

        public static ColumnProjection CreateCustom(int columnIndex, string columnName)
        {
            // Custom columns are always strings. An item that lacks the key yields an empty string
            // rather than null.
            return new ColumnProjection(columnIndex, columnName, ProjectionType.String,
                i => i.CustomColumns.ContainsKey(columnName) ? i.CustomColumns[columnName] : "", true);
        }

        private ColumnProjection(int columnIndex, string columnName, ProjectionType type, Func<IInventoryItem, object> valueExtractor, bool isCustomColumn)
        {
            _columnIndex = columnIndex;
            _columnName = columnName;
            _type = type;
            _valueExtractor = valueExtractor;
            _isCustomColumn = isCustomColumn;
        }

        public int ColumnIndex => _columnIndex;

        public string ColumnName => _columnName;

        public string ColumnDisplayName => IsCustomColumn ? _columnName : DeCamelCase(_columnName);

        public ProjectionType Type => _type;

        public bool IsCustomColumn => _isCustomColumn;

        public bool IsDate => _type == ProjectionType.Date;

        public object ExtractValueFrom(IInventoryItem item)
        {
            return _valueExtractor(item);
        }

        /// <summary>
        /// The copy is always marked standard, whatever this projection was. The deserializer calls
        /// this only on entries of SheetProjection.Standard.
        /// </summary>
        public ColumnProjection DeriveProjection(int columnIndex)
        {
            return CreateStandard(columnIndex, _columnName, _type, _valueExtractor);
        }

        private static string DeCamelCase(string camelCased)
        {
            // Inserts a space before each capital that follows a lowercase letter, so
            // "SerialNumber" becomes "Serial Number". A capital that follows another capital is
            // not split, so in "ABc" no space goes between A and B.
            return Regex.Replace(camelCased, "(?<=[a-z])([A-Z])", " $1", RegexOptions.Compiled).Trim();
        }
    }
}
