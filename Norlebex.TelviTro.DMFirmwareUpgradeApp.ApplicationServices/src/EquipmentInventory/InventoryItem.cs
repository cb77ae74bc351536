/*
 * Holds one row of the equipment inventory: device identity, firmware version, client, school,
 * dates, tracking and notes, plus free-form custom columns keyed by name. Equality and hashing use
 * only the fixed properties, so two items with the same fixed values are equal whatever their
 * custom columns hold. Every property is settable, so an item's hash code changes whenever a
 * compared field is edited. Such an item must not be modified while it serves as a key in a hashed
 * collection.
 */
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public sealed class InventoryItem : IInventoryItem, IEquatable<IInventoryItem>
    {
        /// <summary>
        /// Created once per item and never replaced. Callers change custom columns through the
        /// dictionary itself.
        /// </summary>
        private readonly IDictionary<string, string> _customColumns = new Dictionary<string, string>();

        public string DeviceType { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }

        public string DisplayName { get; set; }
        public string ClientName { get; set; }
        public string ClientFirstName { get; set; }
        public string Side { get; set; }
        public string Teacher { get; set; }
        public string School { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of becoming a default date.
        /// </summary>
        public DateTime? PurchaseDate { get; set; }
        public DateTime? WarrantyDate { get; set; }
        public string TrackingNumber { get; set; }
        public string Notes { get; set; }

        public IDictionary<string, string> CustomColumns { get { return _customColumns; } }

        /// <summary>
        /// Makes a shallow copy. The clone gets the same string and date values but shares this
        /// item's custom-column dictionary, so a column added to one item appears in the other.
        /// </summary>
        public InventoryItem Clone()
        {
            return (InventoryItem)MemberwiseClone();
        }

        /// <summary>
        /// Compares each fixed string ordinally and case-sensitively, and compares the two dates by
        /// value, with two nulls counting as equal. CustomColumns is not compared. other must not
        /// be null, because its properties are read directly.
        /// </summary>
        public bool Equals(IInventoryItem other)
        {
            return string.Equals(DeviceType, other.DeviceType)
                && string.Equals(SerialNumber, other.SerialNumber)
                && string.Equals(FirmwareVersion, other.FirmwareVersion)
                && string.Equals(DisplayName, other.DisplayName)
                && string.Equals(ClientName, other.ClientName)
                && string.Equals(ClientFirstName, other.ClientFirstName)
                && string.Equals(Side, other.Side)
                && string.Equals(Teacher, other.Teacher)
                && string.Equals(School, other.School)
                && PurchaseDate.Equals(other.PurchaseDate)
                && WarrantyDate.Equals(other.WarrantyDate)
                && string.Equals(TrackingNumber, other.TrackingNumber)
                && string.Equals(Notes, other.Notes);
        }

        /// <summary>
        /// Accepts any IInventoryItem implementation, not only InventoryItem, so an item can equal
        /// an object of another type that carries the same field values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is IInventoryItem && Equals((IInventoryItem) obj);
        }

        /// <summary>
        /// Folds in the same thirteen fields that Equals compares, so equal items hash equally.
        /// Each step multiplies by 397 and XORs in the next field, with null strings and null dates
        /// adding 0. unchecked lets the product wrap on overflow instead of throwing. An item with
        /// every field null hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (DeviceType != null ? DeviceType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SerialNumber != null ? SerialNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (FirmwareVersion != null ? FirmwareVersion.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ClientName != null ? ClientName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ClientFirstName != null ? ClientFirstName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Side != null ? Side.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Teacher != null ? Teacher.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (School != null ? School.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ PurchaseDate.GetHashCode();
                hashCode = (hashCode*397) ^ WarrantyDate.GetHashCode();
                hashCode = (hashCode*397) ^ (TrackingNumber != null ? TrackingNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Notes != null ? Notes.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
