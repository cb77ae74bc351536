/*
 * Creates the USB upgrade screen for the given upgrade wizard, returned as an IDisposable.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
    public interface IUpgradeUsbDeviceWorkflowController
    {
        IDisposable CreateScreen(IUpgradeWizard readDataWorkflow);
    }
}
