namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    /// <summary>
    /// Tab options
    /// </summary>
    public enum MainTabIcon
    {
        /// <summary>
        ///  Equipment Inventory
        /// </summary>
        Inventory,

        /// <summary>
        ///  Device compatibility
        /// </summary>
        Compatibility,

        /// <summary>
        ///  Read device data
        /// </summary>
        ReadData,

        /// <summary>
        ///  Compatibility Overview
        /// </summary>
        Overview,

        /// <summary>
        ///  Device Upgrade
        /// </summary>
        Upgrade,

        /// <summary>
        ///  Application Help
        /// </summary>
        Help
    }

    /// <summary>
    /// Shared base type for view models of the main screen tabs
    /// </summary>
    public interface IMainScreenViewModel
    {
        /// Title displayed on the corresponding main tab
        string Title { get; }

        /// Icon displayed on the corresponding main tab
        MainTabIcon TabIcon { get; }
    }
}
