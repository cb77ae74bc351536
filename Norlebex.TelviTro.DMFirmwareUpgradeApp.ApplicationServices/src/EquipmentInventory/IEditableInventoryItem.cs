/*
 * Extends an inventory item with IEditableObject's begin, cancel and end edit, a selection flag
 * and an event raised when the selection changes.
 */
using System;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IEditableInventoryItem : IInventoryItem, IEditableObject
    {

        bool IsSelected
        {
            get;
            set;
        }

        event EventHandler SelectionChanged;
    
    }
}
