/*
 * Reports firmware install progress as a number and a message, with validation and change
 * notification.
 */
using System.ComponentModel;
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public interface IInstallFirmwareProgressInfo : IValidatable, INotifyPropertyChanged
    {
        double Progress { get; }
        string Message { get; }
    }
}
