/*
 * Exposes the injected user interface environment to the About view as a read-only property. The
 * environment passes through Guard.ArgumentNotNull before it is stored, and the readonly field is
 * never reassigned.
 */
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About
{
    /// <inheritdoc />
    public class AboutViewModel : IAboutViewModel
    {
        private readonly IUserInterfaceEnvironment _userInterfaceEnvironment;

                /// <summary>
        ///     Initializes a new instance of the <see cref="AboutViewModel" /> class.
        /// </summary>
        /// <param name="userInterfaceEnvironment">The user interface environment.</param>
        public AboutViewModel(IUserInterfaceEnvironment userInterfaceEnvironment)
        {
            _userInterfaceEnvironment = Guard.ArgumentNotNull(userInterfaceEnvironment, "userInterfaceEnvironment");
        }

        /// <inheritdoc />
        public IUserInterfaceEnvironment UserInterfaceEnvironment
        {
            // Returns the same instance that was given to the constructor.
            get { return _userInterfaceEnvironment; }
        }
    }
}
