/*
 * Fills the main shell at startup. Initialize first adds the File and Help menu views to the
 * main-menu region. It then places the main content view, bound to the structurer's shared content
 * view model, in the main-content region and activates it. Only after that does it ask the service
 * whether it reports running, and if not, it shuts the application down.
 */
using System.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Composite;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	public class ViewController
	{
		private readonly IFmSuccesswareService _fmSuccesswareService;
		private readonly IRegionManager _regionManager;
		private readonly IContainer _container;

		public ViewController(IRegionManager regionManager, IContainer container, IFmSuccesswareService fmSuccesswareService)
		{
			_fmSuccesswareService = fmSuccesswareService;
			_regionManager = Guard.ArgumentNotNull(regionManager, "regionManager");
			_container = Guard.ArgumentNotNull(container, "container");
		}

		public void Initialize()
		{
			AddMenus();
			AddMainContent();

			if (!_fmSuccesswareService.CheckFmSuccesswareRunning())
			{
				Application.Current.Shutdown();
			}
		}

		private void AddMenus()
		{
			IRegion mainMenuRegion = _regionManager.Regions["region://MainShell/MainMenu"];

			mainMenuRegion.Add(_container.Resolve<FileMenuView>(), "File");
			mainMenuRegion.Add(_container.Resolve<HelpMenuView>(), "Help");
		}

		private void AddMainContent()
		{
			MainContentView mainContentView = _container.Resolve<MainContentView>();
			// The data context is set before the view enters the region, so its bindings see the
			// shared content view model from the start.
			mainContentView.DataContext = _container.Resolve<IMainScreenStructurer>().GetMainContentViewModel();

			IRegion mainContentRegion = _regionManager.Regions["region://MainShell/MainContent"];
			mainContentRegion.Add(mainContentView);
			mainContentRegion.Activate(mainContentView);
		}
	}
}
