/*
 * Wraps one Firmware for display, exposing its version and two notifying flags, IsCurrent and
 * IsLatest, which FirmwareInfo.Update sets; the item is valid from construction and both flags
 * start false.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class FirmwareItem : ValidatableBase, IFirmwareItem
    {
        private readonly Firmware _firmware;
        private bool _isCurrent;
        private bool _isLatest;

        public FirmwareItem(Firmware firmware)
        {
            _firmware = firmware;
            UpdateIsValid(true);
        }

        public Firmware Firmware => _firmware;

        public FirmwareVersion Version => _firmware.Version;

        public bool IsCurrent
        {
            get => _isCurrent;
            set => ChangeAndNotify(ref _isCurrent, value);
        }

        public bool IsLatest
        {
            get => _isLatest;
            set => ChangeAndNotify(ref _isLatest, value);
        }
    }
}
