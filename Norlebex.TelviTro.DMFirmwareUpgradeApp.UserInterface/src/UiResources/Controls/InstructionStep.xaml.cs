/*
 * Defines Icon and Text dependency properties that the control's default style can bind to. Both
 * properties register the same static callback, so a change to either one forces the step to
 * redraw.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.UiResources.Controls
{
    /// <summary>
    /// A control for a single instruction step.
    /// This control is used to display instructions for the upgrade procedure.
    /// </summary>
    public class InstructionStep : UserControl
    {
        public static DependencyProperty IconProperty;
        public static DependencyProperty TextProperty;

        static InstructionStep()
        {
            // default(Drawing) and default(string) are both null, so a new step shows no icon and
            // no text until they are set.
            IconProperty = DependencyProperty.Register("Icon", typeof(Drawing), typeof(InstructionStep), new FrameworkPropertyMetadata(default(Drawing), FrameworkPropertyMetadataOptions.AffectsRender, InvalidateVisual));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(InstructionStep), new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsRender, InvalidateVisual));

            // The default style key override makes WPF look for a style keyed by InstructionStep
            // instead of the UserControl default.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InstructionStep), new FrameworkPropertyMetadata(typeof(InstructionStep)));
        }

        [Category("Norlebex")]
        [Description("Gets and sets the icon")]
        public Drawing Icon
        {
            get { return (Drawing)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        [Category("Norlebex")]
        [Description("Gets and sets the text")]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Runs for Icon and Text changes alike; only an InstructionStep sender is redrawn, and any
        /// other sender is ignored.
        /// </summary>
        public static new void InvalidateVisual(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var progressBar = sender as InstructionStep;
            if (progressBar != null)
            {
                progressBar.InvalidateVisual();
            }
        }
    }
}
