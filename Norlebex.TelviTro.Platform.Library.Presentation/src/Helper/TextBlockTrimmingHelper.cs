/*
 * Lets a TextBlock fade out its right edge when its text does not fit. Turning FadedTrimming on
 * subscribes to size and Text changes. Each change recomputes IsTextTrimmed by measuring the full
 * text against the rendered width, then applies or clears a gradient opacity mask. Only
 * single-line TextBlocks with trimming enabled are processed, and the public IsTextTrimmed value
 * lets templates react to the result.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Adds a TextBlock trimming fade effect for elemets wrapped not inside a grid.
    /// </summary>
    public static class TextBlockTrimmingHelper
    {
        /// <summary>
        /// Defines the if the fade effect should be shown.
        /// </summary>
        public static readonly DependencyProperty FadedTrimmingProperty =
            DependencyProperty.RegisterAttached(
                "FadedTrimming",
                typeof(bool),
                typeof(TextBlockTrimmingHelper),
                new FrameworkPropertyMetadata(false, FadedTrimmingChanged));

        /// <summary>
        /// Defines the if the text is trimmed.
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.RegisterAttached(
                "IsTextTrimmed",
                typeof(bool),
                typeof(TextBlockTrimmingHelper),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets the FadedTrimming dependency property.
        /// </summary>
        /// <param name="dp">The dependency object.</param>
        /// <returns>The current value.</returns>
        public static bool GetFadedTrimming(DependencyObject dp)
        {
            return (bool)dp.GetValue(FadedTrimmingProperty);
        }

        /// <summary>
        /// Sets the FadedTrimming dependency property.
        /// </summary>
        /// <param name="dp">The dependency object.</param>
        /// <param name="value">The new FadedTrimming value.</param>
        public static void SetFadedTrimming(DependencyObject dp, bool value)
        {
            dp.SetValue(FadedTrimmingProperty, value);
        }

        /// <summary>
        /// Gets the IsTextTrimmed dependency property.
        /// </summary>
        /// <param name="dp">The dependency object.</param>
        /// <returns>The current value.</returns>
        public static bool GetIsTextTrimmed(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsTextTrimmedProperty);
        }

        /// <summary>
        /// Sets the IsTextTrimmed dependency property.<br/>
        /// To stop computing the IsTextTrimmed value automatically and set it manually, remove the <see cref="FadedTrimmingProperty" />.
        /// </summary>
        /// <param name="dp">The dependency object.</param>
        /// <param name="value">The manual IsTextTrimmed value.</param>
        public static void SetIsTextTrimmed(DependencyObject dp, bool value)
        {
            dp.SetValue(IsTextTrimmedProperty, value);
        }

        /// <summary>
        /// Elements that are not TextBlocks are ignored. Unsubscribing for the old value before
        /// subscribing for the new one keeps a single subscription per TextBlock. Turning the flag
        /// off leaves IsTextTrimmed and any mask as they were.
        /// </summary>
        private static void FadedTrimmingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            if ((bool)e.OldValue)
            {
                textBlock.SizeChanged -= TextBlock_SizeChanged;
                // TextBlock has no text change event, so the property descriptor is used to
                // observe Text value changes.
                DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock))
                    .RemoveValueChanged(textBlock, TextBlock_TextChanged);
            }

            if ((bool)e.NewValue)
            {
                textBlock.SizeChanged += TextBlock_SizeChanged;
                DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock))
                    .AddValueChanged(textBlock, TextBlock_TextChanged);
            }
        }

        /// <summary>
        /// A Text change does not always change the size, so evaluation is queued here instead of
        /// waiting for SizeChanged.
        /// </summary>
        private static void TextBlock_TextChanged(object sender, EventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Loaded priority runs after pending layout and render work, so ActualWidth reflects
            // the new text when the check runs. The null args are fine because the handler never
            // reads them.
            textBlock.Dispatcher.BeginInvoke(
                DispatcherPriority.Loaded,
                new Action(() => TextBlock_SizeChanged(textBlock, null)));
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // ActualWidth is not final while arrange is invalid.
            if (!textBlock.IsArrangeValid)
            {
                return;
            }

            // Without trimming, or with wrapping, IsTextTrimmed and the mask are left untouched.
            if (textBlock.TextTrimming == TextTrimming.None)
            {
                return;
            }

            if (textBlock.TextWrapping != TextWrapping.NoWrap)
            {
                return;
            }

            // Written first and then read back, so a manual IsTextTrimmed set while FadedTrimming
            // is on is overwritten by the next evaluation.
            SetIsTextTrimmed(textBlock, EvaluateIsTextTrimmed(textBlock));

            if (GetIsTextTrimmed(textBlock))
            {
                // Absolute mapping puts the stops in element coordinates: fully opaque up to 12
                // units before the right edge, transparent at the edge. E.g. an ActualWidth of 100
                // fades from x 88 to x 100.
                var mask = new LinearGradientBrush(
                    Colors.Black,
                    Colors.Transparent,
                    new Point(textBlock.ActualWidth - 12, 0),
                    new Point(textBlock.ActualWidth, 0))
                {
                    MappingMode = BrushMappingMode.Absolute
                };

                textBlock.OpacityMask = mask;
            }
            else
            {
                // Clearing also removes any OpacityMask the TextBlock got by other means.
                textBlock.OpacityMask = null;
            }
        }

        /// <summary>
        /// Extension method usable on its own that returns false for wrapping text. It measures the
        /// whole Text on one line using the block's font, size, foreground and flow direction under
        /// the current thread culture.
        /// </summary>
        public static bool EvaluateIsTextTrimmed(this TextBlock textBlock)
        {
            if (textBlock.TextWrapping != TextWrapping.NoWrap)
            {
                return false;
            }

            var typeface = new Typeface(
                textBlock.FontFamily,
                textBlock.FontStyle,
                textBlock.FontWeight,
                textBlock.FontStretch);
            var formattedText = new FormattedText(
                textBlock.Text,
                Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground);
            // Rounding to three decimals keeps tiny floating differences from counting as
            // trimming; e.g. 120.0004 against 120.0001 both round to 120 and give false.
            return Math.Round(formattedText.Width, 3) > Math.Round(textBlock.ActualWidth, 3);
        }
    }
}
