using System.Windows.Controls;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility
{
    /// <summary>
    ///     Interaction logic for CompatibilityView.xaml
    /// </summary>
    public partial class CompatibilityView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompatibilityView" /> class.
        /// </summary>
        public CompatibilityView()
        {
            // Loads the XAML content. Unlike the wizard view, no DataContext is assigned in code.
            InitializeComponent();
        }
    }
}
