/*
 * Pairs an inventory with the file it is stored in, as an immutable value. Because the constructor
 * is private, instances come only from the static factories or from WithFile, and each change
 * yields a new instance. Empty has neither an inventory nor a file, and IsAssociatedToFile tells
 * whether a file is set.
 */
using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public class InventoryFileAssociation
    {
        /// <summary>
        /// Builds a fresh instance on each read, so two reads of Empty are different objects.
        /// </summary>
        public static InventoryFileAssociation Empty
        {
            get { return new InventoryFileAssociation(null, null); }
        }

        public static InventoryFileAssociation CreateWithFile(IInventory inventory, FileInfo associatedFile)
        {
            return new InventoryFileAssociation(inventory, associatedFile);
        }

        public static InventoryFileAssociation CreateWithoutFile(IInventory inventory)
        {
            return new InventoryFileAssociation(inventory, null);
        }

        private InventoryFileAssociation(IInventory inventory, FileInfo associatedFile)
        {
            _inventory = inventory;
            _associatedFile = associatedFile;
        }

        public IInventory Inventory
        {
            get { return _inventory; }
        }

        public FileInfo AssociatedFile
        {
            get { return _associatedFile; }
        }

        /// <summary>
        /// This checks only the file, so Empty and CreateWithoutFile results both give false.
        /// </summary>
        public bool IsAssociatedToFile
        {
            get { return _associatedFile != null; }
        }

        /// <summary>
        /// Keeps the same inventory and swaps only the file. Passing null gives an association
        /// without a file, just like CreateWithoutFile.
        /// </summary>
        public InventoryFileAssociation WithFile(FileInfo associatedFile)
        {
            return new InventoryFileAssociation(_inventory, associatedFile);
        }

        private readonly IInventory _inventory;
        private readonly FileInfo _associatedFile;
    }
}
