/*
 * Exposes the commands that start reading data from a USB device or from a DM device.
 */
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData
{
    public interface IReadDataService
    {
        ICommand InitiateReadDataFromUsbDeviceWorkflowCommand { get; }
        ICommand InitiateReadDataFromDmDeviceWorkflowCommand { get; }
    }
}
