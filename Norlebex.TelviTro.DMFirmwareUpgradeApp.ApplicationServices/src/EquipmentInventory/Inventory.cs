/*
 * Keeps an editable list of inventory items for one sheet layout and reports changes to it as
 * events. Each InventoryItem is wrapped in an EditableInventoryItemDecorator, whose edit-completed
 * and selection events are forwarded as the inventory's own InventoryChanged and SelectionChanged.
 * Adds, removals and completed edits raise InventoryChanged. Selection changes raise only
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository;
using Norlebex.General.Core.Collections;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public class Inventory : IInventory
    {
        private readonly ISheetDescriptor _sheetDescriptor;
        private readonly ObservableCollection<IEditableInventoryItem> _items;

        /// <summary>
        /// Starts with an empty handler, so both events can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler InventoryChanged = (c, e) => { };

        public event EventHandler SelectionChanged = (c, e) => { };

        /// <summary>
        /// Builds an empty inventory that uses the standard sheet layout.
        /// </summary>
        public Inventory()
            : this((ISheetDescriptor)SheetProjection.Standard, new InventoryItem[] { })
        {
        }

        public Inventory(ISheetDescriptor sheetDescriptor, params InventoryItem[] items)
        {
            _sheetDescriptor = sheetDescriptor;
            _items = new ObservableCollection<IEditableInventoryItem>(items.Select(Decorate));
            // Every add or remove on the collection is reported as InventoryChanged, including
            // changes callers make directly through ObserableItems.
            _items.CollectionChanged += (sender, args) => InventoryChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The handlers capture this inventory, so the decorator keeps forwarding its events here
        /// for as long as it exists.
        /// </summary>
        private EditableInventoryItemDecorator Decorate(InventoryItem item)
        {
            var decorator = new EditableInventoryItemDecorator(item);
            decorator.EditCompleted += (sender, args) => InventoryChanged(this, EventArgs.Empty);
            decorator.SelectionChanged += (sender, args) => SelectionChanged(this, EventArgs.Empty);
            return decorator;
        }

        public ObservableCollection<IEditableInventoryItem> ObserableItems { get { return _items; } }

        /// <summary>
        /// Scans every item and returns false for an empty inventory.
        /// </summary>
        public bool HasSelectedItems { get { return _items.Any(i => i.IsSelected); } }

        public IEditableInventoryItem FindItemWith(string deviceType, string serialNumber)
        {
            // Returns the first item whose device type and serial number both match under
            // AreSimilar, or null when no item does.
            return _items.FirstOrDefault(i => AreSimilar(i.DeviceType, deviceType) && AreSimilar(i.SerialNumber, serialNumber));
        }

        /// <summary>
        /// Two nulls match and a single null does not. Otherwise, surrounding whitespace is ignored
        /// and case is compared by the current culture, so " sn-01 " and "SN-01" match.
        /// </summary>
        private static bool AreSimilar(string s1, string s2)
        {
            if (s1 == s2) return true;
            if (s1 == null || s2 == null) return false;
            return string.Equals(s1.Trim(), s2.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        public IEditableInventoryItem AddEmpty()
        {
            // Creates a row with every field null, for the user to fill in.
            return AddNew(null, null, null, null, null);
        }

        public IEditableInventoryItem AddNew(string deviceType, string serialNumber, string clientName, string clientFirstname, string firmwareVersion)
        {
            var decorator = Decorate(new InventoryItem
            {
                DeviceType = deviceType,
                SerialNumber = serialNumber,
                ClientName = clientName,
                ClientFirstName = clientFirstname,
                FirmwareVersion = firmwareVersion
            });
            _items.Add(decorator);
            InventoryChanged(this, EventArgs.Empty);
            return decorator;
        }

        public void DeleteSelected()
        {
            // The loop walks the result of ToReadOnly rather than the live Where query over
            // _items, because removing from a collection while a query enumerates it would fail.
            var toRemove = _items.Where(i => i.IsSelected).ToReadOnly();
            foreach (var item in toRemove)
            {
                _items.Remove(item);
            }
            // This event is raised even when no item was selected and nothing was removed.
            InventoryChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the same collection as ObserableItems, seen through the IInventoryItem
        /// interface.
        /// </summary>
        public IEnumerable<IInventoryItem> Items
        {
            get { return _items; }
        }

        public ISheetDescriptor SheetDescriptor { get { return _sheetDescriptor; } }
    }
}
