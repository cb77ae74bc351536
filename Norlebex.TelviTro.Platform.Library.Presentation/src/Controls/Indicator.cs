using System.Windows;
using System.Windows.Controls;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
    /// <summary>
    /// Content control containing a status circle indicator and the content itself e.g. text.
    /// </summary>
    public class Indicator : ContentControl
    {
        /// <summary>
        /// Type of the indicator new, information, question or error.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
            "Type",
            typeof(IndicatorType),
            typeof(Indicator),
            new FrameworkPropertyMetadata(IndicatorType.Information));

        /// <summary>
        /// Shows or hides shadows for the circle and text.
        /// </summary>
        public static readonly DependencyProperty ShadowProperty = DependencyProperty.Register(
            "Shadow",
            typeof(bool),
            typeof(Indicator),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defines if the indicator has a white or transparent background.
        /// </summary>
        public static readonly DependencyProperty WhiteCircleProperty = DependencyProperty.Register(
            "WhiteCircle",
            typeof(bool),
            typeof(Indicator),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Defines if the symbol is shown inverted.
        /// </summary>
        public static readonly DependencyProperty InvertProperty = DependencyProperty.Register(
            "Invert",
            typeof(bool),
            typeof(Indicator),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defines if the indicator shows a circed background.
        /// </summary>
        public static readonly DependencyProperty CircleBackgroundProperty = DependencyProperty.Register(
            "CircleBackground",
            typeof(bool),
            typeof(Indicator),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public IndicatorType Type
        {
            // Has no change callback. The default when unset is Information.
            get { return (IndicatorType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the indicator has a shadow.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the indicator has a shadow; otherwise, <c>false</c>.
        /// </value>
        public bool Shadow
        {
            // Has no change callback. Defaults to false, so no shadow.
            get { return (bool)GetValue(ShadowProperty); }
            set { SetValue(ShadowProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the indicator has a white background.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the indicator has a white background; otherwise, <c>false</c>.
        /// </value>
        public bool WhiteCircle
        {
            // Defaults to true, so the circle is white unless set otherwise.
            get { return (bool)GetValue(WhiteCircleProperty); }
            set { SetValue(WhiteCircleProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the indicator has a inverted symbol.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the indicator has a inverted symbol; otherwise, <c>false</c>.
        /// </value>
        public bool Invert
        {
            // Refers only to the symbol. It has nothing to do with the Invert of the value
            // converters.
            get { return (bool)GetValue(InvertProperty); }
            set { SetValue(InvertProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the indicator has a circled background.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the indicator has a circled background; otherwise, <c>false</c>.
        /// </value>
        public bool CircleBackground
        {
            // Defaults to true, so the circled background shows unless turned off.
            get { return (bool)GetValue(CircleBackgroundProperty); }
            set { SetValue(CircleBackgroundProperty, value); }
        }
    }
}
