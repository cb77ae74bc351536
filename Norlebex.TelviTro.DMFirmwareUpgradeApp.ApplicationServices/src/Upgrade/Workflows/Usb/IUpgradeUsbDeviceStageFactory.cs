namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
    /// <summary>
    /// Creates the stages of the USB upgrade workflow.
    /// </summary>
    public interface IUpgradeUsbDeviceStageFactory : IStageFactory
    {
    }
}
