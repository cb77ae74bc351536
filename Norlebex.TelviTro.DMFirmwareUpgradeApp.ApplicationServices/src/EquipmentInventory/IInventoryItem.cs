/*
 * Describes one inventory record: device identity and firmware, client and school details,
 * optional purchase and warranty dates, a tracking number, notes and extra named values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    /// <summary>
    /// Equality comes from IEquatable&lt;IInventoryItem&gt;, so each implementation decides when
    /// two records count as the same.
    /// </summary>
    public interface IInventoryItem : IEquatable<IInventoryItem>
    {
        string DeviceType { get; set; }
        string SerialNumber { get; set; }
        string FirmwareVersion { get; set; }
        string DisplayName { get; set; }
        string ClientName { get; set; }
        string ClientFirstName { get; set; }
        string Side { get; set; }
        string Teacher { get; set; }

        string School { get; set; }
        DateTime? PurchaseDate { get; set; }
        DateTime? WarrantyDate { get; set; }
        string TrackingNumber { get; set; }
        string Notes { get; set; }

        /// <summary>
        /// CustomColumns has only a getter, so callers change custom values through the dictionary
        /// itself, keyed by column name.
        /// </summary>
        IDictionary<string,string> CustomColumns { get; }
    }
}
