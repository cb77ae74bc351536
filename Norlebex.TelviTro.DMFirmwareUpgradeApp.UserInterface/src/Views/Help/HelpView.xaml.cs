namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Help
{
	/// <summary>
	/// Interaction logic for HelpView.xaml
	/// </summary>
	public partial class HelpView
	{
		/// <summary>
		/// Its content comes from the bound view model.
		/// </summary>
		public HelpView()
		{
			InitializeComponent();
		}
	}
}
