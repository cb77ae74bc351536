using System.Windows;
using System.Windows.Controls;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
    /// <summary>
    /// Button for Windows system button like maximize, minimize and close.
    /// </summary>
    public class SystemButton : Button
    {
        /// <summary>
        /// Has no change callback. A button without a type set counts as Close.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register(
            "ButtonType",
            typeof(SystemButtonType),
            typeof(SystemButton),
            new PropertyMetadata(SystemButtonType.Close));

        /// <summary>
        /// Gets or sets the type of the button.
        /// </summary>
        /// <value>
        /// The type of the button.
        /// </value>
        public SystemButtonType ButtonType
        {
            get { return (SystemButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }
    }
}
