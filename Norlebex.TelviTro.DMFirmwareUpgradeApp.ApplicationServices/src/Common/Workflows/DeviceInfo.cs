/*
 * Mirrors a device's product name and firmware version as bindable properties. Update either
 * copies both values from a device or clears both when it receives null, and each setter passes
 * its own null check to UpdateIsValid.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows
{
    public class DeviceInfo : ValidatableBase, IDeviceInfo
    {
        private string _productName;
        private FirmwareVersion _firmwareVersion;

        public string ProductName
        {
            get { return _productName; }
            private set
            {
                ChangeAndNotify(ref _productName, value);
                UpdateIsValid(value != null);
            }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return _firmwareVersion; }
            private set
            {
                ChangeAndNotify(ref _firmwareVersion, value);
                UpdateIsValid(value != null);
            }
        }

        /// <summary>
        /// FirmwareVersion is assigned second, so its UpdateIsValid call comes last. A device with
        /// a name but a null version therefore ends with a false check, and a null device clears
        /// both values.
        /// </summary>
        public void Update(IDevice device)
        {
            if (device != null)
            {
                ProductName = device.ProductName;
                FirmwareVersion = device.FirmwareVersion;
            }
            else
            {
                ProductName = null;
                FirmwareVersion = null;
            }
        }
    }
}
