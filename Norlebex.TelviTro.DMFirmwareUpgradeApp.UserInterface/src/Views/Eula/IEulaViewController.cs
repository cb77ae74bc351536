namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Eula
{
    /// <summary>
    /// External interface for the eula view controller
    /// </summary>
    public interface IEulaViewController
    {
        /// <summary>
        /// Display the EULA for acceptance
        /// </summary>
        void ShowEulaView();
    }
}
