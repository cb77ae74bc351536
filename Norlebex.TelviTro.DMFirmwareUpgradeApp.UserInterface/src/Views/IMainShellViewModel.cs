/*
 * Exposes to the main shell the region manager used for placing views, together with the injected
 * user interface environment.
 */
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using Norlebex.General.Presentation.Composite;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    /// <summary>
    /// Main shell view-model
    /// </summary>
    public interface IMainShellViewModel
    {
        IRegionManager RegionManager { get; }

        /// Injected environment interface
        IUserInterfaceEnvironment UserInterfaceEnvironment { get; }

    }
}
