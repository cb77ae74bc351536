/*
 * Writes inventory items into a new "Inventory" sheet of the passed-in NPOI workbook, laid out by
 * a SheetProjection. Row 0 holds each column's display name, and each item then takes the next
 * row. Every column's ProjectionType decides how its extracted value is written. Date cells share
 * one style created per call. Columns are auto-sized after all rows exist, and the same workbook
 * object is returned.
 */
using System;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    public class InventorySerializer : IInventorySerializer
    {
        public IWorkbook Serialize(Inventory inventory, SheetProjection projection, IWorkbook workbook)
        {
            ISheet sheet = workbook.CreateSheet("Inventory");

            // Created once per Serialize call and shared by every date cell that has a value.
            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("d-mmm-yy");

            CreateTitleRow(sheet, projection);

            // Starts at 1 because row 0 is the title row; with three items, rows 1, 2 and 3 are
            // filled.
            int rowIndex = 1;
            foreach (var item in inventory.Items)
            {
                CreateRowInSheet(sheet, item, projection, rowIndex, dateStyle);
                rowIndex++;
            }

            // Runs after all rows are written, so each width takes every cell's content into
            // account.
            foreach (var col in projection.ColumnProjections)
            {
                sheet.AutoSizeColumn(col.ColumnIndex);
            }

            return workbook;
        }

        /// <summary>
        /// Cells are placed by ColumnIndex rather than by enumeration order, so projections may
        /// list columns in any order.
        /// </summary>
        private static void CreateTitleRow(ISheet sheet, SheetProjection projection)
        {
            var row = sheet.CreateRow(0);
            foreach (var col in projection.ColumnProjections)
            {
                row.CreateCell(col.ColumnIndex).SetCellValue(col.ColumnDisplayName);
            }
        }

        /// <summary>
        /// Builds one data row; for each column, the projection extracts the value from the item
        /// and the column's Type selects the cell write.
        /// </summary>
        private void CreateRowInSheet(ISheet sheet, IInventoryItem item, SheetProjection projection, int rowIndex, ICellStyle dateCellStyle)
        {
            var row = sheet.CreateRow(rowIndex);
            foreach (var col in projection.ColumnProjections)
            {
                var cell = row.CreateCell(col.ColumnIndex);
                switch (col.Type)
                {
                    case ProjectionType.String:
                        // The cast throws if the extracted value is not a string; a null reference
                        // passes the cast unchanged.
                        cell.SetCellValue((string)col.ExtractValueFrom(item));
                        break;
                    case ProjectionType.Date:
                        DateTime? value = (DateTime?)col.ExtractValueFrom(item);
                        // A missing date becomes an empty text cell and keeps the default style.
                        if (!value.HasValue)
                        {
                            cell.SetCellValue("");
                        }
                        else
                        {
                            cell.CellStyle = dateCellStyle;
                            // Excel stores the date as a number; the shared style makes it display
                            // as d-mmm-yy.
                            cell.SetCellValue(value.Value);
                        }
                        break;
                    default:
                        // Any ProjectionType without a case here stops serialization with an
                        // exception.
                        throw new InvalidOperationException("Missing type mapping");
                }
            }
        }
    }
}
