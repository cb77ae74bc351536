namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal
{
    /// <summary>
    /// The primary version option in the dropdown box on the overview view.
    /// </summary>
    public enum PrimaryInspiroVersionEnum
    {
        /// <summary>
        /// Numeric values follow declaration order, starting at 0.
        /// </summary>
        AllRogerForEducationMicrophones,
        V23OR30,
        V22Older
    }
}
