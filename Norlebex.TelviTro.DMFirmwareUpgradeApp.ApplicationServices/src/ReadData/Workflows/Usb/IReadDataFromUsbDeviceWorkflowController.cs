/*
 * Creates the USB read-data screen for the given read-data wizard, returned as an IDisposable.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    public interface IReadDataFromUsbDeviceWorkflowController
    {
        IDisposable CreateScreen(IReadDataWizard readDataWorkflow);
    }
}
