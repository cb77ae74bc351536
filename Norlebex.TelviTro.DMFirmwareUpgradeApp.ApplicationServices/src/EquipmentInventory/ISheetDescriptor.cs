/*
 * Describes an inventory sheet layout as a sequence of column descriptors.
 */
using System.Collections.Generic;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface ISheetDescriptor
    {
        IEnumerable<IColumnDescriptor> ColumnDescriptors { get; }
    }
}
