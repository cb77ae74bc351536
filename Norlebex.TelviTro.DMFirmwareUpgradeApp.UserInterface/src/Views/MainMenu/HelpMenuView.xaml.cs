namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
	/// <summary>
	/// Interaction logic for HelpMenuView.xaml: the Help entry of the main menu.
	/// </summary>
	public partial class HelpMenuView
	{
		public HelpMenuView(IHelpMenuViewModel viewModel)
		{
			// Set before InitializeComponent so bindings see the view model on their first
			// evaluation.
			DataContext = viewModel;
			InitializeComponent();
		}
	}
}
