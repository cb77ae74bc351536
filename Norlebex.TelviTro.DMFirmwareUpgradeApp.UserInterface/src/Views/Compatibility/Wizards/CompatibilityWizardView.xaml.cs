using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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

        /// <summary>
        ///     Adds one paragraph per device (product, serial number, state, new firmware version) to the
        ///     finish page's summary, so that copying and printing the document carry them.
        /// </summary>
        private void OnSummaryLoaded(object sender, RoutedEventArgs e)
        {
            var document = ((FlowDocumentScrollViewer)sender).Document;
            foreach (var device in ((ICompatibilityWizard)DataContext).DeviceCollection)
            {
                document.Blocks.Add(new Paragraph(new Run(string.Format("{0} {1}: {2} {3}", device.Device.ProductName,
                    device.Device.DisplayedSerialNumber, device.UpgradeInfo.DeviceUpgradeState, device.UpgradeInfo.NewFirmwareVersion))));
            }
        }
    }
}
