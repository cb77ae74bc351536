namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    /// <summary>
    ///  List of defined Region Names MainShell
    /// </summary>
    public static class RegionNames
    {

        /// <summary>
        ///  Region contains MainScreenHolder
        /// </summary>
        public const string MainContent = @"region://MainShell/MainContent";

        /// <summary>
        ///  Region contains MainMenu
        /// </summary>
        public const string MainMenu = @"region://MainShell/MainMenu";


        /// <summary>
        ///  Region contains TabbedControl
        /// </summary>
        public const string TabBar = @"region://MainShell/MainContent/TabBar";

    }
}
