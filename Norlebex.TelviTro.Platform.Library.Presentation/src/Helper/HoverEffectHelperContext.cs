/*
 * Records the hover storyboard running on a control by storing itself in a private attached
 * property as soon as it is constructed; GetContext reads that property back and Dispose clears
 * it. When created with disposeOnCompleted, it subscribes to the storyboard's Completed event and
 * disposes itself then, removing that handler in Dispose. The work in Dispose runs once; later
 * calls return at once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Represents the hover effect helper context which is attached to the control.</summary>
    public sealed class HoverEffectHelperContext : IDisposable
    {
        private readonly bool _disposeOnCompleted;
        private readonly Control _control;
        /// <summary>
        /// Set at the end of the first Dispose so the unsubscribe and ClearValue happen only once.
        /// </summary>
        private bool _disposed;

        private HoverEffectHelperContext(Control control, Storyboard storyboard, bool disposeOnCompleted)
        {
            _control = control;
            Storyboard = storyboard;

            // Setting the value replaces any context already on the control without disposing it,
            // so callers dispose the old one first, as DeleteStoryboard does.
            SetContext(control, this);

            if (disposeOnCompleted)
            {
                _disposeOnCompleted = true;
                storyboard.Completed += OnStoryboardCompleted;
            }
        }

        private static readonly DependencyProperty ContextProperty =
            DependencyProperty.RegisterAttached(
                "Context",
                typeof(HoverEffectHelperContext),
                typeof(HoverEffectHelperContext),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The new instance is already attached to the control when this returns, so callers may
        /// ignore the result.
        /// </summary>
        internal static HoverEffectHelperContext Attach(Control control, Storyboard storyboard, bool disposeOnCompleted)
        {
            return new HoverEffectHelperContext(control, storyboard, disposeOnCompleted);
        }

        /// <summary>
        /// Gets the storyboard of the context
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Standard comment.")]
        public Storyboard Storyboard { get; private set; }

        /// <summary>
        /// Disposes the current object.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            if (_disposeOnCompleted)
            {
                Storyboard.Completed -= OnStoryboardCompleted;
            }

            // After this, GetContext on the control returns null.
            _control.ClearValue(ContextProperty);
            _disposed = true;
        }

        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Returns null when no context is attached, because the property's metadata gives no
        /// default value.
        /// </summary>
        internal static HoverEffectHelperContext GetContext(DependencyObject dp)
        {
            return (HoverEffectHelperContext)dp.GetValue(ContextProperty);
        }

        private static void SetContext(DependencyObject dp, HoverEffectHelperContext value)
        {
            dp.SetValue(ContextProperty, value);
        }
    }
}
