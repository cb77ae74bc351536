namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    /// <summary>
    /// Reads the data of a USB-connected device.
    /// </summary>
    public interface IReadDataFromUsbDeviceWorkflow : IReadDataWorkflow
    {
    }
}
