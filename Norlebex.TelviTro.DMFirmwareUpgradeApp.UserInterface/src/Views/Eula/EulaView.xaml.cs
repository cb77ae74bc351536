  using System.Windows.Controls;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Eula
{
    /// <summary>
    ///     Interaction logic for EulaView.xaml
    /// </summary>
    public partial class EulaView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EulaView" /> class.
        /// </summary>
        public EulaView()
        {
            // Loads the XAML content. No DataContext is assigned in code here.
            InitializeComponent();
        }
    }
}
