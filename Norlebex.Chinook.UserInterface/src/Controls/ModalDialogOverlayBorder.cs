/*
 * Content control that exposes a disable effect, NoDim by default, and a corner radius as
 * dependency properties for a template or style to read. It has no logic of its own and does not
 * override its default style key.
 */
using Norlebex.Chinook.UserInterface.Foundation;
using System.Windows;
using System.Windows.Controls;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class ModalDialogOverlayBorder : ContentControl
    {
        public static readonly DependencyProperty DisableEffectProperty = DependencyProperty.Register("DisableEffect", typeof(DisableEffectType), typeof(ModalDialogOverlayBorder), new FrameworkPropertyMetadata(DisableEffectType.NoDim));

        /// <summary>
        /// new CornerRadius() gives zero radius on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ModalDialogOverlayBorder), new FrameworkPropertyMetadata(new CornerRadius()));

        public DisableEffectType DisableEffect
        {
            get
            {
                return (DisableEffectType)GetValue(DisableEffectProperty);
            }
            set
            {
                SetValue(DisableEffectProperty, value);
            }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
