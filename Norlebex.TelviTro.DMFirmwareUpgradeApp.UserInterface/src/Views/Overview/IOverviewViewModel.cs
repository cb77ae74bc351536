using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal;
using System.Collections.Generic;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview
{
    /// <summary>
    /// Model interface for the overview view
    /// </summary>
    public interface IOverviewViewModel : IMainScreenViewModel
    {
        /// <summary>
        /// The currently selected primary version (or null if no version selected)
        /// </summary>
        PrimaryInspiroVersionEnum? SelectedVersion { get; set; }

        /// <summary>
        /// A list of compatible devices and their matching versions
        /// </summary>
        ICollection<IDeviceCompatibilityInfo> CompatibleDevices { get; }

        /// <summary>
        /// A list of not compatible devices and their matching versions
        /// </summary>
        ICollection<IDeviceCompatibilityInfo> NotCompatibleDevices { get; }

        /// <summary>
        /// A list of possible options that can be selected from the primary version drop down.
        /// </summary>
        List<PrimaryInspiroVersionEnum> PrimaryVersionOptions { get; }
    }
}
