/*
 * Code-behind for the emulator window: the view-model constructor runs the parameterless one to
 * load the XAML, then keeps the model and makes it the binding data context.
 */
using System.Windows;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    /// <summary>
    /// Interaction logic for CalaisEmulatorWindow.xaml
    /// </summary>
    public partial class CalaisEmulatorWindow : Window
    {
        public CalaisEmulatorWindow(CalaisEmulatorViewModel calaisEmulatorViewModel) : this()
        {
            this.CalaisEmulatorViewModel = calaisEmulatorViewModel;
            this.DataContext = CalaisEmulatorViewModel;
        }

        public CalaisEmulatorViewModel CalaisEmulatorViewModel { get; }

        public CalaisEmulatorWindow()
        {
            InitializeComponent();
        }
    }
}
