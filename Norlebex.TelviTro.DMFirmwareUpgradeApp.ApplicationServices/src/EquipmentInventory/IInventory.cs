/*
 * Describes an in-memory equipment inventory. It gives the items both as a plain sequence and as
 * an observable collection for binding, along with the sheet layout. It also supports lookup by
 * device type and serial number, adding empty or filled items, deleting the selected ones, and
 * events for inventory and selection changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IInventory
    {
        IEnumerable<IInventoryItem> Items { get; }
        /// <summary>
        /// ObserableItems is spelled as shown, so bindings must use this exact name.
        /// </summary>
        ObservableCollection<IEditableInventoryItem> ObserableItems { get; }
        ISheetDescriptor SheetDescriptor { get; }
        bool HasSelectedItems { get; }
        /// <summary>
        /// A lookup matches on the device type and serial number pair, not on client or firmware
        /// fields.
        /// </summary>
        IEditableInventoryItem FindItemWith(string deviceType, string serialNumber);
        IEditableInventoryItem AddEmpty();

        IEditableInventoryItem AddNew(
            string deviceType,
            string serialNumber,
            string clientName,
            string clientFirstname,
            string firmwareVersion);
        
        void DeleteSelected();
        event EventHandler InventoryChanged;
        event EventHandler SelectionChanged;
    }
}
