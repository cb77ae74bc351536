using System.Windows.Controls;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Compatibility.Wizards
{
    /// <summary>
    ///     Interaction logic for CompatibilityWizardView.xaml
    /// </summary>
    public partial class CompatibilityWizardView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompatibilityWizardView" /> class.
        /// </summary>
        public CompatibilityWizardView() : this(null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CompatibilityWizardView" /> class.
        /// </summary>
        /// <param name="wizard">The wizard.</param>
        public CompatibilityWizardView(ICompatibilityWizard wizard)
        {
            // DataContext is set before InitializeComponent so the XAML bindings first resolve
            // against the wizard. The parameterless constructor passes null, leaving them with no
            // source.
            DataContext = wizard;

            InitializeComponent();
        }
    }
}
