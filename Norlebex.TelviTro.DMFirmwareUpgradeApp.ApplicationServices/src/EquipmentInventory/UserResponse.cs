/*
 * Three-way answer to a prompt: Yes, No or Cancel.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public enum UserResponse
    {
        Yes,
        No,
        Cancel
    }
}
