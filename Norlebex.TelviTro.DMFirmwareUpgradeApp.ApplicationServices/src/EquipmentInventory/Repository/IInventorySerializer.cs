/*
 * Writes an Inventory into a given NPOI workbook through a SheetProjection and returns an
 * IWorkbook.
 */
using NPOI.SS.UserModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    public interface IInventorySerializer
    {
        IWorkbook Serialize(Inventory inventory, SheetProjection projection, IWorkbook workbook);
    }
}
