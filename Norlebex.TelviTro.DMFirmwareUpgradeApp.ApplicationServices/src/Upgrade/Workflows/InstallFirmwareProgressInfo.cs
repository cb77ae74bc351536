/*
 * Bindable install progress: Progress and Message raise change notifications through
 * ChangeAndNotify, and the object counts as valid as soon as it is constructed.
 */
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class InstallFirmwareProgressInfo : ValidatableBase, IInstallFirmwareProgressInfo
    {
        private double _progress;
        private string _message;

        public InstallFirmwareProgressInfo()
        {
            UpdateIsValid(true);
        }

        public double Progress
        {
            get => _progress;
            set => ChangeAndNotify(ref _progress, value);
        }

        public string Message
        {
            get => _message;
            set => ChangeAndNotify(ref _message, value);
        }
    }
}
