/*
 * A GroupBox with an Icon dependency property holding a Drawing; its look comes from a default
 * style keyed to IconGroupBox, and changing the icon triggers a redraw.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.UiResources.Controls
{
    public class IconGroupBox : GroupBox
    {
        public static DependencyProperty IconProperty;

        static IconGroupBox()
        {
            IconProperty = DependencyProperty.Register("Icon", typeof(Drawing), typeof(IconGroupBox), new FrameworkPropertyMetadata(default(Drawing), FrameworkPropertyMetadataOptions.AffectsRender, InvalidateVisual));

            // The default style key override makes WPF look for a style keyed by IconGroupBox
            // rather than reusing the GroupBox one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconGroupBox), new FrameworkPropertyMetadata(typeof(IconGroupBox)));
        }

        [Category("Norlebex")]
        [Description("Gets and sets the icon")]
        public Drawing Icon
        {
            get { return (Drawing)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Property-changed callback for Icon; the call inside resolves to the parameterless
        /// UIElement.InvalidateVisual on the changed control, and senders of any other type are
        /// ignored.
        /// </summary>
        public static new void InvalidateVisual(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var iconGroupBox = sender as IconGroupBox;
            if (iconGroupBox != null)
            {
                iconGroupBox.InvalidateVisual();
            }
        }
    }
}
