/*
 * Supplies the Help menu's two commands. One switches the main window to the help tab through the
 * navigation service, and the other opens the about view through its controller.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
	/// <summary>
	/// Help menu: the help tab and the about dialog.
	/// </summary>
	public class HelpMenuViewModel : IHelpMenuViewModel
	{
		public HelpMenuViewModel(INavigationService navigationService, IAboutViewController aboutViewController)
		{
			Guard.ArgumentNotNull(navigationService, "navigationService");
			Guard.ArgumentNotNull(aboutViewController, "aboutViewController");

			// The lambdas capture the constructor arguments, so both services stay referenced by
			// the commands for as long as this view model lives.
			ShowHelpTabCommand = new Command(o => navigationService.NavigateToHelp());
			ShowAboutDialogCommand = new Command(o => aboutViewController.ShowAboutView());
		}

		public ICommand ShowHelpTabCommand { get; }

		public ICommand ShowAboutDialogCommand { get; }
	}
}
