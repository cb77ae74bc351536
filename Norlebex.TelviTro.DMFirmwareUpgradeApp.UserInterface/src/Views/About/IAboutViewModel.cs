using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About
{
    /// <summary>
    /// This interface defines the model for the About View
    /// </summary>
    public interface IAboutViewModel
    {
        /// Injected environment interface
        IUserInterfaceEnvironment UserInterfaceEnvironment { get; }

    }
}
