namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    /// <summary>
    /// Creates the stages of the USB read-data workflow.
    /// </summary>
    public interface IReadDataFromUsbDeviceStageFactory : IStageFactory
    {
    }
}
