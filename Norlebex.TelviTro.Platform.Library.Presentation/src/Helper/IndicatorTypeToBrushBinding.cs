/*
 * Maps an IndicatorType to a brush resource found from the target element. GetBrush returns a
 * SolidColorBrush for BrushType.NormalBrush and a LinearGradientBrush for any other brush type,
 * each chosen by a switch over the indicator type. The parameterless constructor passes no
 * indicator binding to the base, so the binding must be supplied later, as XAML content through
 * ContentProperty or through the IndicatorBinding property. Lookups use TryFindResource, so a
 * missing resource, or one of a different brush type, yields null.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Bind the value of a <see cref="IndicatorType"/> to a brush.
    /// </summary>
    [ContentProperty("IndicatorBinding")]
    public sealed class IndicatorTypeToBrushBinding : IndicatorTypeToBrushBindingBase
    {
        /// <summary>
        /// Creates a new instance of the <see cref="IndicatorTypeToBrushBinding"/> class.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To specify the <see cref="IndicatorType"/> binding, use the <see cref="IndicatorTypeToBrushBindingBase.IndicatorBinding"/> property.
        /// </para>
        /// </remarks>
        public IndicatorTypeToBrushBinding()
            : base(null)
        {
        }

        /// <inheritdoc/>
        public override Brush GetBrush(BrushType brushType, IndicatorType indicatorType, FrameworkElement frameworkElement)
        {
            // Any BrushType other than NormalBrush selects the gradient lookup.
            return brushType == BrushType.NormalBrush
                       ? GetNormalBrushes(indicatorType, frameworkElement)
                       : GetGradientBrushes(indicatorType, frameworkElement);
        }

        /// <summary>
        /// Several types share one resource: Information and Question use the information brush,
        /// all three ProgressRunning values use the active brush, and ProgressFinished uses the
        /// same brush as Checked. None and every unlisted value, ProgressNotStarted included, fall
        /// to the inactive brush.
        /// </summary>
        private SolidColorBrush GetNormalBrushes(IndicatorType indicatorType, FrameworkElement frameworkElement)
        {
            switch (indicatorType)
            {
                case IndicatorType.Checked:
                    // The as cast yields null when the resource exists but is not a
                    // SolidColorBrush.
                    return frameworkElement.TryFindResource("AcknowledgeNotificationBrush") as SolidColorBrush;

                case IndicatorType.CheckedLeft:
                    return frameworkElement.TryFindResource("LeftWith20WhiteBrush") as SolidColorBrush;

                case IndicatorType.CheckedRight:
                    return frameworkElement.TryFindResource("RightWith20WhiteBrush") as SolidColorBrush;

                case IndicatorType.Information:
                case IndicatorType.Question:
                    return frameworkElement.TryFindResource("InformationNotificationBrush") as SolidColorBrush;

                case IndicatorType.Exclamation:
                    return frameworkElement.TryFindResource("ExclamationNotificationBrush") as SolidColorBrush;

                case IndicatorType.Error:
                    return frameworkElement.TryFindResource("ErrorNotificationBrush") as SolidColorBrush;

                case IndicatorType.ProgressRunning:
                case IndicatorType.ProgressRunningUp:
                case IndicatorType.ProgressRunningDown:
                    return frameworkElement.TryFindResource("ActiveNotificationBrush") as SolidColorBrush;

                case IndicatorType.ProgressFinished:
                    return frameworkElement.TryFindResource("AcknowledgeNotificationBrush") as SolidColorBrush;

                case IndicatorType.None:
                default:
                    return frameworkElement.TryFindResource("InactiveNotificationBrush") as SolidColorBrush;
            }
        }

        /// <summary>
        /// The gradient mapping differs from the normal one: None maps to the acknowledge gradient
        /// rather than the inactive one, and ProgressNotStarted joins the running states on the
        /// active gradient.
        /// </summary>
        private LinearGradientBrush GetGradientBrushes(IndicatorType indicatorType, FrameworkElement frameworkElement)
        {
            switch (indicatorType)
            {
                case IndicatorType.Checked:
                case IndicatorType.CheckedLeft:
                case IndicatorType.CheckedRight:
                case IndicatorType.None:
                    return frameworkElement.TryFindResource("AcknowledgeNotificationGradientBrush") as LinearGradientBrush;

                case IndicatorType.Information:
                case IndicatorType.Question:
                    return frameworkElement.TryFindResource("InformationNotificationGradientBrush") as LinearGradientBrush;

                case IndicatorType.Exclamation:
                    return frameworkElement.TryFindResource("ExclamationNotificationGradientBrush") as LinearGradientBrush;

                case IndicatorType.Error:
                    return frameworkElement.TryFindResource("ErrorNotificationGradientBrush") as LinearGradientBrush;

                case IndicatorType.ProgressNotStarted:
                case IndicatorType.ProgressRunning:
                case IndicatorType.ProgressRunningUp:
                case IndicatorType.ProgressRunningDown:
                    return frameworkElement.TryFindResource("ActiveNotificationGradientBrush") as LinearGradientBrush;

                case IndicatorType.ProgressFinished:
                    return frameworkElement.TryFindResource("AcknowledgeNotificationGradientBrush") as LinearGradientBrush;

                // Reached only by values not listed above, since None is already handled.
                default:
                    return frameworkElement.TryFindResource("InactiveNotificationGradientBrush") as LinearGradientBrush;
            }
        }
    }
}
