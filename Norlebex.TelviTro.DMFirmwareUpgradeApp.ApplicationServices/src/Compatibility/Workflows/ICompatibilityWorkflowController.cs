/*
 * Creates a screen for the given compatibility wizard and returns it to the caller as an
 * IDisposable.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface ICompatibilityWorkflowController
    {
        IDisposable CreateScreen(ICompatibilityWizard compatibilityWizard);
    }
}
