/*
 * Describes one inventory column: its internal and display names, and whether it is custom or
 * holds dates.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IColumnDescriptor
    {
        string ColumnName { get; }
        string ColumnDisplayName { get; }
        bool IsCustomColumn { get; }
        bool IsDate { get; }
    }
}
