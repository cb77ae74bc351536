/*
 * Column value kinds the serializer writes: String is 0 and Date is 1.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    public enum ProjectionType
    {
        String,
        Date
    }
}
