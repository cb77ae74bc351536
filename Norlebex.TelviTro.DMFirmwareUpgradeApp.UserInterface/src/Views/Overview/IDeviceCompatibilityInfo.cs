using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview
{
    /// <summary>
    /// Describes a single line in the overview view of compatible/incompatible devices
    /// </summary>
    public interface IDeviceCompatibilityInfo
    {
        /// <summary>
        /// The device
        /// </summary>
        DeviceEnum Device { get; }

        /// <summary>
        /// A description of which firmware versions are compatible with this particular device
        /// </summary>
        string CompatibleVersions { get; }

        /// <summary>
        /// True, if the device is compatible with the currently selected primary version
        /// </summary>
        bool IsCompatible { get; set; }
    }
}
