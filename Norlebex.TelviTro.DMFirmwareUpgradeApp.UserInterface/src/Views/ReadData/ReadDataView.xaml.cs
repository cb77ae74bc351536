namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData
{
    /// <summary>
    /// Interaction logic for ReadDataView.xaml
    /// </summary>
	public partial class ReadDataView
    {
        /// <summary>
        /// Its content comes from the bound read-data view model.
        /// </summary>
        public ReadDataView()
        {
            InitializeComponent();
        }
    }
}
