/*
 * Gives the main shell view a region manager and a user-interface environment, exposed as
 * read-only properties.
 */
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Composite;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	public class MainShellViewModel : IMainShellViewModel
	{
		private readonly IRegionManager _regionManager;
		private readonly IUserInterfaceEnvironment _userInterfaceEnvironment;

		public MainShellViewModel(
			IRegionManager regionManager,
			IUserInterfaceEnvironment userInterfaceEnvironment)
		{
			// Guard.ArgumentNotNull returns its argument, so the null check and the field
			// assignment happen in one step. A null argument stops construction.
			_regionManager = Guard.ArgumentNotNull(regionManager, "regionManager");
			_userInterfaceEnvironment = Guard.ArgumentNotNull(userInterfaceEnvironment, "userInterfaceEnvironment");
		}

		public IRegionManager RegionManager => _regionManager;

		public IUserInterfaceEnvironment UserInterfaceEnvironment => _userInterfaceEnvironment;
	}
}
