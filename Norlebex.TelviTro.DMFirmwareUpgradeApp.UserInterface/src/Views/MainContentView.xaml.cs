namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	/// <summary>
	/// Interaction logic for MainContentView.xaml
	/// </summary>
	public partial class MainContentView
	{
		/// <summary>
		/// Its content comes from the DataContext that ViewController assigns.
		/// </summary>
		public MainContentView()
		{
			InitializeComponent();
		}
	}
}
