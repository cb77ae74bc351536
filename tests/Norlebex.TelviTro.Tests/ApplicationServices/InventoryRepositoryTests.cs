/*
 * Round-trips an .xls sheet through the inventory repository: a sheet written with NPOI, whose
 * columns come in an unusual order and include one the repository does not require, is loaded,
 * saved back and loaded again by a fresh repository. xUnit makes a new instance for each test, so
 * each test gets its own temporary folder, deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    public class InventoryRepositoryTests : IDisposable
    {
        private readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            _folder.Delete(true);
        }

        private static InventoryRepository NewRepository()
        {
            return new InventoryRepository(new InventorySerializer(), new InventoryDeserializer());
        }

        [Fact]
        public void CustomColumnsSurviveLoadAndSave()
        {
            var file = new FileInfo(Path.Combine(_folder.FullName, "custom.xls"));
            // The required columns in reverse order, then the custom "Room" column; the last
            // assert shows that this order survives saving.
            var titles = SheetProjection.RequiredColumnDisplayNames.Reverse().Concat(new[] { "Room" }).ToArray();
            // the serial number cell holds a formula, whose result is the text read
            WriteSheet(file, titles, titles.Select(t => t == "Serial Number" ? "=\"SN-\"&7" : t == "Room" ? "B12" : "").ToArray());

            var repository = NewRepository();
            var loaded = repository.LoadInventory(file);
            Assert.Equal("SN-7", loaded.Items.Single().SerialNumber);
            Assert.Equal("B12", loaded.Items.Single().CustomColumns["Room"]);

            repository.SaveInventory(loaded, file);
            // The first repository is closed before a fresh one reads the file it saved.
            repository.CloseInventory();
            var reloaded = NewRepository().LoadInventory(file);
            Assert.Equal("B12", reloaded.Items.Single().CustomColumns["Room"]);
            Assert.Equal(titles, reloaded.SheetDescriptor.ColumnDescriptors.Select(c => c.ColumnDisplayName));
        }

        /// <summary>
        /// Row 0 holds the titles and row 1 the values; a value starting with "=" becomes a formula
        /// without that sign, and any other value becomes plain text.
        /// </summary>
        private static void WriteSheet(FileInfo file, string[] titles, string[] values)
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("Sheet1");
            var titleRow = sheet.CreateRow(0);
            var valueRow = sheet.CreateRow(1);
            for (var i = 0; i < titles.Length; i++)
            {
                titleRow.CreateCell(i).SetCellValue(titles[i]);
                if (values[i].StartsWith("="))
                {
                    valueRow.CreateCell(i).SetCellFormula(values[i].Substring(1));
                }
                else
                {
                    valueRow.CreateCell(i).SetCellValue(values[i]);
                }
            }
            // Computes each formula and stores its cached result in the workbook, which the
            // repository then reads as the cell's text.
            HSSFFormulaEvaluator.EvaluateAllFormulaCells(workbook);
            using (var stream = file.Create())
            {
                workbook.Write(stream);
            }
        }
    }
}
