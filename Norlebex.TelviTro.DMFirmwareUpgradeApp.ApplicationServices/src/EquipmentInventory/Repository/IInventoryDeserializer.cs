/*
 * Reads an NPOI workbook back into an Inventory, paired with the SheetProjection for its columns.
 */
using System;
using NPOI.SS.UserModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    public interface IInventoryDeserializer
    {
        Tuple<Inventory, SheetProjection> Deserialize(IWorkbook workbook);
    }
}
