/*
 * Loads and saves inventories as Excel workbooks, keeps the current file locked between
 * operations, and remembers the column layout each loaded inventory came from. Loading checks the
 * file, writes a .bak copy beside it, deserializes the file, records the detected layout and then
 * opens an exclusive stream on the file. Saving releases that lock, writes the workbook with the
 * remembered layout (or the standard one) and then locks the target. At most one file is locked at
 * a time.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.XSSF.UserModel;

    public class InventoryRepository : IInventoryRepository
    {
        /// <summary>
        /// Keyed by the inventory object. Entries are never removed, and Add throws if the same
        /// inventory is registered twice.
        /// </summary>
        private readonly IDictionary<IInventory, SheetProjection> _projections = new Dictionary<IInventory, SheetProjection>();
        private FileStream _lockingStream;
        private readonly IInventorySerializer _serializer;
        private readonly IInventoryDeserializer _deserializer;

        public InventoryRepository(IInventorySerializer serializer, IInventoryDeserializer deserializer)
        {
            _serializer = serializer;
            _deserializer = deserializer;
        }

        public IInventory LoadInventory(FileInfo file)
        {
            // The lock is released first; otherwise this repository's own exclusive stream would
            // make a reload of the same file look unreadable.
            UnlockPreviousFile();

            if (IsAccessibleAndWritable(file) == false)
            {
                throw new InventoryFileNotReadableException();
            }

            // Overwrites any earlier backup of the same file.
            file.CopyTo(file.FullName + ".bak", true);

            var inventory = Load(file);
            // Locking comes after Load, because an exclusive lock would refuse Load's own read
            // stream.
            LockFile(file);
            return inventory;
        }

        private IInventory Load(FileInfo file)
        {
            using (var stream = file.OpenRead())
            {
                var workbook = WorkbookFactory.Create(stream);
                var result = _deserializer.Deserialize(workbook);
                AddProjection(result.Item1, result.Item2);
                return result.Item1;
            }
        }

        public void SaveInventory(IInventory inventory, FileInfo file)
        {
            UnlockPreviousFile();

            // An inventory that this repository did not load is written with the standard columns.
            var projection = _projections.ContainsKey(inventory) ? _projections[inventory] : SheetProjection.Standard;
            var workbook = _serializer.Serialize((Inventory)inventory, projection, CreateEmptyWorkbook(file.Extension));

            // FileMode.Create truncates an existing file. The lock was released above, so it does
            // not block this open.
            using (var stream = file.Open(FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }

            LockFile(file);
        }

        public void CloseInventory()
        {
            UnlockPreviousFile();
        }

        public void AddProjection(Inventory inventory, SheetProjection sheetProjection)
        {
            _projections.Add(inventory, sheetProjection);
        }

        private static bool IsAccessibleAndWritable(FileInfo file)
        {
            if (file.Exists == false || file.IsReadOnly)
            {
                return false;
            }

            try
            {
                // Opening and closing a read stream detects a file that another process holds.
                file.OpenRead().Dispose();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static IWorkbook CreateEmptyWorkbook(string extension)
        {
            IWorkbook workbook;
            // The match is case-sensitive: only ".xlsx" gets the XSSF format. Every other
            // extension, including ".XLSX", gets the legacy HSSF format.
            switch (extension)
            {
                case ".xlsx":
                    workbook = new XSSFWorkbook();
                    break;
                default:
                    workbook = new HSSFWorkbook();
                    break;
            }
            return workbook;
        }

        private void LockFile(FileInfo file)
        {
            UnlockPreviousFile();
            // FileShare.None keeps other processes from opening the file until UnlockPreviousFile
            // runs.
            _lockingStream = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }

        private void UnlockPreviousFile()
        {
            if (_lockingStream != null)
            {
                _lockingStream.Dispose();
                _lockingStream = null;
            }
        }
    }
}
