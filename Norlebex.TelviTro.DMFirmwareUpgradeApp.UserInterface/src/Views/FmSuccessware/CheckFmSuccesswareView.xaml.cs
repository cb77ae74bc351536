using System.Windows.Controls;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.FmSuccessware
{
    /// <summary>
    ///     Interaction logic for CheckFmSuccesswareView.xaml
    /// </summary>
    public partial class CheckFmSuccesswareView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CheckFmSuccesswareView" /> class.
        /// </summary>
        public CheckFmSuccesswareView()
        {
            // Loads the XAML content. No DataContext is assigned in code, so bindings rely on an
            // inherited one.
            InitializeComponent();
        }
    }
}
