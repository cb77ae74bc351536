/*
 * Under [Flags], Cancel is 0, Continue is 1 and Back is 2.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    [Flags]
    public enum UserAction
    {
        Cancel = 0,
        Continue,
        Back
    }
}
