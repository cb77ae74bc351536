namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade
{
    /// <summary>
    /// Interaction logic for UpgradesView.xaml
    /// </summary>
	public partial class UpgradesView
    {
        /// <summary>
        /// Its content comes from the bound upgrade view model.
        /// </summary>
        public UpgradesView()
        {
            InitializeComponent();
        }
    }
}
