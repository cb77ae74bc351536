/*
 * Wraps an InventoryItem so that a list view can edit and select it. Every item property reads and
 * writes straight through to the wrapped item, while selection and edit transactions are tracked
 * here. BeginEdit takes a cloned snapshot, CancelEdit swaps the wrapped item back to that
 * snapshot, and EndEdit drops the snapshot and raises EditCompleted. Setting IsSelected raises
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public class EditableInventoryItemDecorator : IEditableInventoryItem
    {
        /// <summary>
        /// The live item that property edits change. CancelEdit can replace it with the snapshot,
        /// so after a cancel the decorator no longer refers to the instance passed to the
        /// constructor.
        /// </summary>
        InventoryItem _item;
        /// <summary>
        /// Snapshot taken by BeginEdit; it is non-null only while an edit is open.
        /// </summary>
        InventoryItem _originalItem;
        bool _isSelected;

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nothing has subscribed.
        /// </summary>
        public event EventHandler SelectionChanged = delegate { };

        public event EventHandler EditCompleted = delegate { };

        public EditableInventoryItemDecorator(InventoryItem item)
        {
            _item = item;
        }

        #region InventoryItem

        public string DeviceType
        {
            get { return _item.DeviceType; }
            set { _item.DeviceType = value; }
        }

        public string SerialNumber
        {
            get { return _item.SerialNumber; }
            set { _item.SerialNumber = value; }
        }

        public DateTime? PurchaseDate
        {
            get { return _item.PurchaseDate; }
            set { _item.PurchaseDate = value; }
        }

        public DateTime? WarrantyDate
        {
            get { return _item.WarrantyDate; }
            set { _item.WarrantyDate = value; }
        }

        public string FirmwareVersion
        {
            get { return _item.FirmwareVersion; }
            set { _item.FirmwareVersion = value; }
        }

        public string DisplayName
        {
            get { return _item.DisplayName; }
            set { _item.DisplayName = value; }
        }

        public string ClientName
        {
            get { return _item.ClientName; }
            set { _item.ClientName = value; }
        }

        public string ClientFirstName
        {
            get { return _item.ClientFirstName; }
            set { _item.ClientFirstName = value; }
        }

        public string Side
        {
            get { return _item.Side; }
            set { _item.Side = value; }
        }

        public string Teacher
        {
            get { return _item.Teacher; }
            set { _item.Teacher = value; }
        }

        public string School
        {
            get { return _item.School; }
            set { _item.School = value; }
        }

        public string TrackingNumber
        {
            get { return _item.TrackingNumber; }
            set { _item.TrackingNumber = value; }
        }

        public string Notes
        {
            get { return _item.Notes; }
            set { _item.Notes = value; }
        }

        /// <summary>
        /// Getter only: the dictionary comes from the wrapped item, so callers change its entries
        /// on that item directly.
        /// </summary>
        public IDictionary<string, string> CustomColumns
        {
            get { return _item.CustomColumns; }
        }

        #endregion

        // IEditableInventoryItem specific implementation

        public bool IsSelected
        {
            get { return _isSelected; }
            // SelectionChanged is raised on every set, even when the value does not change.
            set
            {
                _isSelected = value;
                SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only the first call clones, so repeated BeginEdit calls keep the state from before the
        /// first one. For example, BeginEdit, edit, BeginEdit, CancelEdit restores the values from
        /// before that first edit.
        /// </summary>
        public void BeginEdit()
        {
            if (_originalItem == null)
                _originalItem = _item.Clone();
        }

        /// <summary>
        /// EditCompleted is raised even when no edit was begun.
        /// </summary>
        public void EndEdit()
        {
            _originalItem = null;
            EditCompleted(this, new EventArgs());
        }

        /// <summary>
        /// Restores by swapping in the clone rather than copying values back; it raises no event
        /// and does nothing when no edit is open.
        /// </summary>
        public void CancelEdit()
        {
            if (_originalItem != null)
            {
                _item = _originalItem;
                _originalItem = null;
            }
        }

        /// <summary>
        /// Equality is passed to the wrapped item, so it follows InventoryItem.Equals and, after
        /// CancelEdit, reflects the restored snapshot.
        /// </summary>
        public bool Equals(IInventoryItem other)
        {
            return _item.Equals(other);
        }
    }
}
