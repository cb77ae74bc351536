/*
 * Per-device upgrade status that the UI can observe: state, progress, message and new firmware
 * version. The engine reads DeviceUpgradeState to decide whether to warn (Incompatible) and
 * whether strategy selection is allowed (Detected). Validity is set once at construction.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class UpgradeInfo : ValidatableBase, IUpgradeInfo
    {
        private DeviceUpgradeState _deviceUpgradeState;
        private string _message;
        private FirmwareVersion _newFirmwareVersion;
        /// <summary>
        /// No range is enforced on this value.
        /// </summary>
        private double _progress;

        public UpgradeInfo()
        {
            UpdateIsValid(true);
        }

        public DeviceUpgradeState DeviceUpgradeState
        {
            get { return _deviceUpgradeState; }
            set { ChangeAndNotify(ref _deviceUpgradeState, value); }
        }

        public double Progress
        {
            get { return _progress; }
            set { ChangeAndNotify(ref _progress, value); }
        }

        public string Message
        {
            get { return _message; }
            set { ChangeAndNotify(ref _message, value); }
        }

        public FirmwareVersion NewFirmwareVersion
        {
            get { return _newFirmwareVersion; }
            set { ChangeAndNotify(ref _newFirmwareVersion, value); }
        }
    }
}
