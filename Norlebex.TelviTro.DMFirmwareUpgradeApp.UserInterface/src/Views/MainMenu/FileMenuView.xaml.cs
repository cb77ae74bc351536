namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.MainMenu
{
	/// <summary>
	/// Interaction logic for FileMenuView.xaml: the File entry of the main menu.
	/// </summary>
	public partial class FileMenuView
	{
		public FileMenuView(IFileMenuViewModel viewModel)
		{
			// Set before InitializeComponent so bindings see the view model on their first
			// evaluation.
			DataContext = viewModel;
			InitializeComponent();
		}
	}
}
