/*
 * Two detection sources: Usb is 0 and Dm is 1.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public enum DeviceDetectionSource
    {
        Usb, Dm
    }
}
