namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview
{
	/// <summary>
	/// Interaction logic for OverviewView.xaml
	/// </summary>
	public partial class OverviewView
	{
		/// <summary>
		/// Its content comes from the bound view model.
		/// </summary>
		public OverviewView()
		{
			InitializeComponent();
		}
	}
}
