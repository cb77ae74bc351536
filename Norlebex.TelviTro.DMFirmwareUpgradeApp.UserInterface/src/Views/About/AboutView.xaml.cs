namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About
{
    /// <summary>
    ///     Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AboutView" /> class.
        /// </summary>
        public AboutView() : this(null)
        {
        }

                /// <summary>
        ///     Initializes a new instance of the <see cref="AboutView" /> class.
        /// </summary>
        /// <param name="viewModel">The <see cref="IAboutViewModel" />.</param>
        public AboutView(IAboutViewModel viewModel)
        {
            // DataContext precedes InitializeComponent so the XAML binds to the view model at
            // once. The parameterless constructor passes null.
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
