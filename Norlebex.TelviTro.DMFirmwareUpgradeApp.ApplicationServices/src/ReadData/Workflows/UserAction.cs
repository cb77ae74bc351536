/*
 * Under [Flags], Cancel is 0, Continue is 1 and EditUser is 2.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    [Flags]
    public enum UserAction
    {
        Cancel = 0,
        Continue = 1,
        EditUser = 2
    }
}
