/*
 * Switches the shared main content view model to the help or overview screen.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	public class NavigationService : INavigationService
	{
		private readonly IMainScreenStructurer _mainScreenStructurer;
		private readonly MainContentViewModel _mainContentVm;

		public NavigationService(IMainScreenStructurer mainScreenStructurer)
		{
			_mainScreenStructurer = mainScreenStructurer;
			// The content view model is fetched once. The structurer always returns its single
			// instance, so this is the object bound to the main content view.
			_mainContentVm = mainScreenStructurer.GetMainContentViewModel();
		}


		public void NavigateToHelp()
		{
			_mainContentVm.SwitchToScreen(_mainScreenStructurer.HelpVm);
		}

		public void NavigateToCompatibility()
		{
			_mainContentVm.SwitchToScreen(_mainScreenStructurer.OverviewVm);
		}
	}
}
