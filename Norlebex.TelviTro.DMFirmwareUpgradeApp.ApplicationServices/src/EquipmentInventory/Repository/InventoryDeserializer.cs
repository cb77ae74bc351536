/*
 * Turns the first sheet of a workbook into an Inventory plus the column layout that sheet used.
 * The first row is the title row, and it must contain the display name of every standard column.
 * Each non-blank title then becomes a column projection: it is matched to a standard definition by
 * display name, or else treated as a custom text column. Every later row becomes one
 * InventoryItem. Standard values are set by reflection on the property of the same name, and
 * custom values go into the item's CustomColumns. The returned layout is what the repository keeps
 * for writing the same columns back.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    using System;
    using System.Globalization;
    using System.Linq;
    using General.Core;
    using NPOI.SS.UserModel;

    public class InventoryDeserializer : IInventoryDeserializer
    {
        public Tuple<Inventory, SheetProjection> Deserialize(IWorkbook workbook)
        {
            // Empty workbooks and sheets without rows raise InventoryFileFormatException, the same
            // type used for missing columns, so callers handle all three cases as one format
            // error.
            if (workbook.NumberOfSheets == 0)
            {
                throw new InventoryFileFormatException("The workbook is empty");
            }

            var sheet = workbook.GetSheetAt(0);
            if (sheet.Rows().Any() == false)
            {
                throw new InventoryFileFormatException("The sheet has no rows");
            }

            var titleRow = sheet.Rows().First();
            // Extra columns are allowed; only missing standard titles fail. The comparison is
            // exact and untrimmed, so a title with trailing spaces does not count here, even
            // though DetectProjection trims titles.
            VerifyAllRequiredColumnsPresent(titleRow);

            var detectedProjection = DetectProjection(titleRow);
            // ToArray forces the lazy Select, so every data row is read before the method returns.
            var inventoryItems = sheet.Rows().Skip(1).Select(row => ToInventoryItem(row, detectedProjection));
            return Tuple.Create(new Inventory(detectedProjection, inventoryItems.ToArray()), detectedProjection);
        }

        private static void VerifyAllRequiredColumnsPresent(IRow titleRow)
        {
            var requiredColumns = SheetProjection.RequiredColumnDisplayNames;
            var allColumnsPresent = requiredColumns.All(columnName => ContainsColumn(titleRow, columnName));
            if (allColumnsPresent == false)
            {
                throw new InventoryFileFormatException("Some required columns are missing");
            }
        }

        private static bool ContainsColumn(IRow titleRow, string columnName)
        {
            var titleRowCells = titleRow.Cells;
            return titleRowCells.Any(c => c.StringCellValue == columnName);
        }

        private static SheetProjection DetectProjection(IRow titleRow)
        {
            // Blank titles are dropped, so the cells under them are never read.
            var columnsFound = titleRow.Cells
                .Where(c => !String.IsNullOrWhiteSpace(c.StringCellValue.Trim()))
                .Select(c => CreateColumnProjection(c.ColumnIndex, c.StringCellValue.Trim()));

            return SheetProjection.CreateNonStandard(columnsFound);
        }

        private static ColumnProjection CreateColumnProjection(int columnIndex, string columnName)
        {
            // A null result means the title is not standard. For example, a "Purchase Date" title
            // matches the PurchaseDate definition and is re-indexed to its sheet column, so it
            // keeps its Date type.
            var projection = SheetProjection.Standard.ColumnProjections.SingleOrDefault(c => c.ColumnDisplayName == columnName);

            return projection != null
                ? projection.DeriveProjection(columnIndex)
                : ColumnProjection.CreateCustom(columnIndex, columnName);
        }

        private static InventoryItem ToInventoryItem(IRow row, SheetProjection sheetProjection)
        {
            var inventoryItem = new InventoryItem();
            // Each column is read from the cell at its own sheet index, so columns may appear in
            // any order in the file.
            foreach (var columnProjection in sheetProjection.ColumnProjections)
            {
                var rawInput = DeserializeCellValue(row.GetCell(columnProjection.ColumnIndex), columnProjection);

                if (columnProjection.IsCustomColumn)
                {
                    SetCustomColumnValue(inventoryItem, columnProjection.ColumnName, rawInput);
                }
                else
                {
                    SetStandardColumnValue(inventoryItem, columnProjection.ColumnName, rawInput);
                }
            }

            return inventoryItem;
        }

        private static void SetCustomColumnValue(InventoryItem item, string columnName, object value)
        {
            // Custom projections are String-typed, so DeserializeCellValue returns a string here.
            Guard.AssertIsTrue(value is string);
            item.CustomColumns.Add(columnName, (string)value);
        }

        private static void SetStandardColumnValue(InventoryItem item, string columnName, object value)
        {
            // A standard ColumnName is the property name taken from SheetProjection's expressions,
            // so the lookup finds the matching InventoryItem property. The value is a string or a
            // nullable DateTime, according to the column type.
            var property = typeof(InventoryItem).GetProperty(columnName);
            property.SetValue(item, value, null);
        }

        private static object DeserializeCellValue(ICell cell, ColumnProjection columnProjection)
        {
            switch (columnProjection.Type)
            {
                case ProjectionType.String:
                    return GetCellValueAsString(cell);
                case ProjectionType.Date:
                    return GetCellValueAsDate(cell);
                default:
                    throw new InvalidOperationException("Column type not supported");
            }
        }

        private static string GetCellValueAsString(ICell cell)
        {
            if (cell == null)
            {
                return "";
            }

            // For a formula cell, its cached result type decides, so the last calculated value is
            // used without re-evaluating the formula. Numbers and booleans use the current
            // culture, so 3.5 may come out as "3,5". Blank and error cells give "".
            switch (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
            {
                case CellType.Numeric: return Convert.ToString(cell.NumericCellValue, CultureInfo.CurrentCulture);
                case CellType.Boolean: return Convert.ToString(cell.BooleanCellValue, CultureInfo.CurrentCulture);
                case CellType.String: return cell.StringCellValue;
            }

            return "";
        }

        private static DateTime? GetCellValueAsDate(ICell cell)
        {
            // Dates are only accepted from numeric cells and formulas with a numeric result; date text
            // stays null.
            if (cell == null || (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType) != CellType.Numeric)
            {
                return null;
            }

            // .Date drops the time of day.
            return cell.DateCellValue.Date;
        }
    }
}
