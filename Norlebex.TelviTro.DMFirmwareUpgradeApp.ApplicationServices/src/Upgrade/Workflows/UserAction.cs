/*
 * Under [Flags], Cancel is 0 and sets no bit, and Continue is 1.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    [Flags]
    public enum UserAction
    {
        Cancel = 0,
        Continue = 1
    }
}
