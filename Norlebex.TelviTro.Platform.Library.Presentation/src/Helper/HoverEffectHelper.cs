/*
 * Adds a hover effect to WPF controls through attached properties. Setting IsHoverEffectEnabled on
 * a Control hands its IsMouseOver changes to a per-thread PropertyChangeNotifiersMonitor, together
 * with IsPressed for buttons, or IsHighlighted in place of both for ComboBoxItems. When one of
 * those values changes, the handlers check whether the control's current state allows a color
 * change. Hover-in then saves the current Background into BackgroundBrush and animates the
 * Background toward HoverEffectBrush. Hover-out animates back to the saved brush. The running
 * storyboard is kept on the control through HoverEffectHelperContext, so each new animation first
 * stops and detaches the previous one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;
using Norlebex.General.Core;
using Norlebex.General.Presentation;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Sets a hover effect on a control.
    /// </summary>
    public static class HoverEffectHelper
    {
        /// <summary>
        /// Each UI thread gets its own monitor, created lazily by
        /// GetNotifiersMonitorForCurrentThread; an inline initializer on a ThreadStatic field would
        /// only run once, for the first thread, so the null check there is what gives later threads
        /// their own instance.
        /// </summary>
        [ThreadStatic]
        private static PropertyChangeNotifiersMonitor _notifiersMonitor;

        /// <summary>
        /// Identifies the <see cref="IsHoverEffectEnabled"/> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertyDocumentationMustBeginWithCorrectText", Justification = "Standard comment.")]
        public static readonly DependencyProperty IsHoverEffectEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsHoverEffectEnabled",
                typeof(bool),
                typeof(HoverEffectHelper),
                new FrameworkPropertyMetadata(
                    false,
                    IsHoverEffectEnabledChanged));

        /// <summary>
        /// Identifies the <see cref="IsSelectableControl"/> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertyDocumentationMustBeginWithCorrectText", Justification = "Standard comment.")]
        public static readonly DependencyProperty IsSelectableControlProperty =
            DependencyProperty.RegisterAttached(
                "IsSelectableControl",
                typeof(bool),
                typeof(HoverEffectHelper),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Identifies the <see cref="HoverEffectBrush"/> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertyDocumentationMustBeginWithCorrectText", Justification = "Standard comment.")]
        public static readonly DependencyProperty HoverEffectBrushProperty =
            DependencyProperty.RegisterAttached(
                "HoverEffectBrush",
                typeof(Brush),
                typeof(HoverEffectHelper),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Identifies the <see cref="BackgroundBrush"/> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertyDocumentationMustBeginWithCorrectText", Justification = "Standard comment.")]
        public static readonly DependencyProperty BackgroundBrushProperty =
            DependencyProperty.RegisterAttached(
                "BackgroundBrush",
                typeof(Brush),
                typeof(HoverEffectHelper),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Gets the value of the <c>IsHoverEffectEnabled</c> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Parameter is already validated.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Standard comment.")]
        public static bool GetIsHoverEffectEnabled(DependencyObject dp)
        {
            // Defaults to false, so no control tracks hover changes until it is set to true.
            return (bool)dp.GetValue(IsHoverEffectEnabledProperty);
        }

        /// <summary>
        /// Sets the value of the <c>IsHoverEffectEnabled</c> attached property.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Standard comment.")]
        public static void SetIsHoverEffectEnabled(DependencyObject dp, bool value)
        {
            dp.SetValue(IsHoverEffectEnabledProperty, value);
        }

        /// <summary>
        /// Runs on every change of IsHoverEffectEnabled; objects that are not Controls are ignored,
        /// so setting the property on them has no effect.
        /// </summary>
        private static void IsHoverEffectEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            // The monitor belongs to the thread running this callback, so registrations made on
            // one UI thread live only in that thread's monitor.
            var notifiersMonitor = GetNotifiersMonitorForCurrentThread();
            notifiersMonitor.DispatchCleanup();

            // ComboBoxItems follow IsHighlighted instead of IsMouseOver and get no IsPressed
            // tracking; every other Control follows IsMouseOver, and ButtonBase controls also
            // follow IsPressed.
            if (sender is ComboBoxItem)
            {
                // ComboBoxItems are handled differenty:
                // If the IsSelectableControl property is set to true, the hover effect is not displayed if the item is selected.
                if ((bool)e.NewValue)
                {
                    notifiersMonitor.RegisterNotification(control, "IsHighlighted", IsHighlightedChanged);
                }
                else
                {
                    // Setting the property back to false passes the same handler that was
                    // registered for true.
                    notifiersMonitor.RemoveRegistration(control, IsHighlightedChanged);
                }
            }
            else
            {
                if ((bool)e.NewValue)
                {
                    notifiersMonitor.RegisterNotification(control, "IsMouseOver", IsMouseOverChanged);
                }
                else
                {
                    notifiersMonitor.RemoveRegistration(control, IsMouseOverChanged);
                }

                // Tracking IsPressed lets a button that is released while the pointer is still
                // over it get the hover brush again through IsPressedChanged.
                if (sender is ButtonBase)
                {
                    if ((bool)e.NewValue)
                    {
                        notifiersMonitor.RegisterNotification(control, "IsPressed", IsPressedChanged);
                    }
                    else
                    {
                        notifiersMonitor.RemoveRegistration(control, IsPressedChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value of the <c>IsSelectableControl</c> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Parameter is already validated.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Ignore for now.")]
        public static bool GetIsSelectableControl(DependencyObject dp)
        {
            // Defaults to true, so the selection, check, press and focus tests in
            // IsColorChangeAllowed apply unless a control opts out.
            return (bool)dp.GetValue(IsSelectableControlProperty);
        }

        /// <summary>
        /// Sets the value of the <c>IsSelectableControl</c> attached property.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Ignore for now.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Ignore for now.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Ignore for now.")]
        public static void SetIsSelectableControl(DependencyObject dp, bool value)
        {
            dp.SetValue(IsSelectableControlProperty, value);
        }

        /// <summary>
        /// Gets the value of the <c>HoverEffectBrush</c> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Parameter is already validated.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Ignore for now.")]
        public static Brush GetHoverEffectBrush(DependencyObject dp)
        {
            // Null by default; without a hover brush TryCreateBackgroundBrushAnimation returns
            // false and no hover animation plays.
            return (Brush)dp.GetValue(HoverEffectBrushProperty);
        }

        /// <summary>
        /// Sets the value of the <c>HoverEffectBrush</c> attached property.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Ignore for now.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Ignore for now.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Ignore for now.")]
        public static void SetHoverEffectBrush(DependencyObject dp, Brush value)
        {
            dp.SetValue(HoverEffectBrushProperty, value);
        }

        /// <summary>
        /// Gets the value of the <c>BackgroundBrush</c> attached property.
        /// </summary>
        public static Brush GetBackgroundBrush(DependencyObject dp)
        {
            // Written by PlayHoverInStoryboard each time a hover animation starts, and read by
            // PlayHoverOutStoryboard as the target to fade back to.
            return (Brush)dp.GetValue(BackgroundBrushProperty);
        }

        /// <summary>
        /// Sets the value of the <c>BackgroundBrush</c> attached property.
        /// </summary>
        public static void SetBackgroundBrush(DependencyObject dp, Brush value)
        {
            dp.SetValue(BackgroundBrushProperty, value);
        }

        /// <summary>
        /// Creates the monitor on first use per thread with Dispatcher.CurrentDispatcher, which is
        /// the calling thread's dispatcher (created for that thread if it has none yet).
        /// </summary>
        private static PropertyChangeNotifiersMonitor GetNotifiersMonitorForCurrentThread()
        {
            var monitor = _notifiersMonitor;
            if (monitor == null)
            {
                _notifiersMonitor = monitor = new PropertyChangeNotifiersMonitor(Dispatcher.CurrentDispatcher);
            }

            return monitor;
        }

        /// <summary>
        /// Unlike IsMouseOverChanged, this handler does not call IsColorChangeAllowed; the only
        /// state it checks is selection together with IsSelectableControl.
        /// </summary>
        private static void IsHighlightedChanged(object sender, EventArgs e)
        {
            var control = sender as ComboBoxItem;
            if (control == null)
            {
                return;
            }

            // ComboBoxItems are handled differenty:
            // If the IsSelectableControl property is set to true, the hover effect is not displayed if the item is selected.
            if (GetIsSelectableControl(control) && control.IsSelected)
            {
                // A selected item with IsSelectableControl true (the default) keeps its selected
                // look, so neither storyboard plays.
                return;
            }

            // IsHighlighted true starts the fade to HoverEffectBrush; false fades back to the
            // saved BackgroundBrush.
            if (control.IsHighlighted)
            {
                PlayHoverInStoryboard(control);
            }
            else
            {
                PlayHoverOutStoryboard(control);
            }
        }

        /// <summary>
        /// Returns false only when the control is loaded, has IsSelectableControl true, and is a
        /// checked ToggleButton, a pressed ButtonBase, a selected ListBoxItem, TreeViewItem or
        /// TabItem, or a focused TextBoxBase or PasswordBox. Non-Controls, unloaded controls and
        /// controls with IsSelectableControl false always allow the change.
        /// </summary>
        private static bool IsColorChangeAllowed(object sender)
        {
            var control = sender as Control;
            if (control == null)
            {
                return true;
            }

            if (control.IsLoaded && GetIsSelectableControl(control))
            {
                {
                    // The tests are independent because one control can match several types; a
                    // ToggleButton also matches the ButtonBase test below, so it is blocked when
                    // checked and also when pressed.
                    var toggleButton = sender as ToggleButton;
                    if (toggleButton != null)
                    {
                        // IsChecked is nullable, and the indeterminate null state counts as
                        // unchecked here.
                        if (toggleButton.IsChecked ?? false)
                        {
                            return false;
                        }
                    }
                }

                {
                    var button = sender as ButtonBase;
                    if (button != null)
                    {
                        if (button.IsPressed)
                        {
                            return false;
                        }
                    }
                }

                {
                    var listBoxItem = sender as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        if (listBoxItem.IsSelected)
                        {
                            return false;
                        }
                    }
                }

                {
                    var treeViewItem = sender as TreeViewItem;
                    if (treeViewItem != null)
                    {
                        if (treeViewItem.IsSelected)
                        {
                            return false;
                        }
                    }
                }

                {
                    // Text inputs keep their focused look for as long as they hold focus, wherever
                    // the pointer is.
                    var textBox = sender as TextBoxBase;
                    if (textBox != null)
                    {
                        if (textBox.IsFocused)
                        {
                            return false;
                        }
                    }
                }

                {
                    var passwordBox = sender as PasswordBox;
                    if (passwordBox != null)
                    {
                        if (passwordBox.IsFocused)
                        {
                            return false;
                        }
                    }
                }

                {
                    var tabItem = sender as TabItem;
                    if (tabItem != null)
                    {
                        if (tabItem.IsSelected)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles IsMouseOver changes for every hooked control except ComboBoxItems; a blocked
        /// state leaves the Background alone, otherwise entering fades in and leaving fades out.
        /// </summary>
        private static void IsMouseOverChanged(object sender, EventArgs e)
        {
            var control = sender as Control;
            if (control == null
                || !IsColorChangeAllowed(sender))
            {
                return;
            }

            if (control.IsMouseOver)
            {
                PlayHoverInStoryboard(control);
            }
            else
            {
                PlayHoverOutStoryboard(control);
            }
        }

        /// <summary>
        /// Example: the user presses and then releases while hovering. IsPressed turns false while
        /// IsMouseOver is true, so the hover brush is applied with withFadeDuration false, which
        /// means a one-tick duration. The change from unpressed to pressed stops earlier, because
        /// IsColorChangeAllowed returns false for a pressed button.
        /// </summary>
        private static void IsPressedChanged(object sender, EventArgs e)
        {
            var buttonBase = sender as ButtonBase;
            if (buttonBase == null
                || !IsColorChangeAllowed(sender))
            {
                return;
            }

            if (buttonBase.IsMouseOver && !buttonBase.IsPressed)
            {
                // Removing IsMouseOver animation (if running) and restore background brush
                PlayHoverInStoryboard(buttonBase, false);
            }
        }

        /// <summary>
        /// Builds a storyboard with FillBehavior.HoldEnd, so the hover brush stays after the
        /// animation ends. The context is attached without disposeOnCompleted, so it stays on the
        /// control until the next hover-in or hover-out deletes it.
        /// </summary>
        private static void PlayHoverInStoryboard(Control control, bool withFadeDuration = true)
        {
            // Deleting first keeps at most one hover storyboard per control; an unfinished
            // fade-out is stopped before the new fade-in starts.
            DeleteStoryboard(control);

            // Use fade in time only if we want to animate control
            object duration = withFadeDuration && AnimationsHelper.GetOptionalAnimationsEnabled(control)
                ? control.TryFindResource("ButtonHoverFadeInDuration")
                : new Duration(TimeSpan.FromTicks(1));

            // Create background animation
            Storyboard storyboard;
            // A null duration from a failed resource lookup means nothing plays, and the cast
            // expects the resource to be a Duration. The one-tick Duration is used when animations
            // are disabled or no fade is wanted, so the color switches at once but still through a
            // storyboard. The saved background copy is frozen, so later animation of the live
            // Background cannot change it.
            if (duration != null
                && TryCreateBackgroundBrushAnimation(
                    control,
                    GetHoverEffectBrush(control),
                    (Duration)duration,
                    FillBehavior.HoldEnd,
                    out storyboard))
            {
                // Save current color as the color to restore when the storyboard ends
                SetBackgroundBrush(control, control.Background == null ? null : (Brush)control.Background.GetCurrentValueAsFrozen());

                // The context is stored on the control before Begin, so a later DeleteStoryboard
                // can find and stop this storyboard.
                HoverEffectHelperContext.Attach(control, storyboard, false);
                // If Begin throws, the exception is swallowed and the context stays attached, so
                // the next hover change still stops and disposes it.
                try
                {
                    storyboard.Begin();
                }
                catch
                {
                    // Ignore exceptions.
                }
            }
        }

        /// <summary>
        /// Fades out only if a hover storyboard context was attached. Stopping that storyboard
        /// removes the color it was holding before the fade back to BackgroundBrush starts.
        /// </summary>
        private static void PlayHoverOutStoryboard(Control control)
        {
            if (!DeleteStoryboard(control))
            {
                return;
            }

            // Use fade out duration only if we want to animate control
            object duration = AnimationsHelper.GetOptionalAnimationsEnabled(control)
                ? control.TryFindResource("ButtonHoverFadeOutDuration")
                : new Duration(TimeSpan.FromTicks(1));

            // Create background animation
            Storyboard storyboard;
            // The frozen check runs only after TryCreateBackgroundBrushAnimation succeeded, which
            // guarantees Background is a non-null solid or linear gradient brush at that point.
            // FillBehavior.Stop removes the animated value when the fade-out ends.
            if (duration != null
                && TryCreateBackgroundBrushAnimation(
                    control,
                    GetBackgroundBrush(control),
                    (Duration)duration,
                    FillBehavior.Stop,
                    out storyboard)
                && !control.Background.IsFrozen)
            {
                // Restore the saved background brush
                HoverEffectHelperContext.Attach(control, storyboard, true);
                // This context was attached with disposeOnCompleted true, so it clears itself when
                // the fade-out completes; a hover-in that arrives earlier stops and disposes it
                // first.
                try
                {
                    storyboard.Begin();
                }
                catch
                {
                    // Ignore exceptions.
                }
            }
        }

        /// <summary>
        /// Returns true only if a context was attached; PlayHoverOutStoryboard relies on this to
        /// fade out only after a hover-in. Dispose then removes the context from the control.
        /// </summary>
        private static bool DeleteStoryboard(Control control)
        {
            var context = HoverEffectHelperContext.GetContext(control);
            if (context == null)
            {
                return false;
            }

            // We need to stop the storyboard to prevent them from overwriting the control property
            context.Storyboard.Stop();
            context.Dispose();
            return true;
        }

        /// <summary>
        /// Moves each color of the current Background to the matching color of newBrush with one
        /// linear key frame ending at duration, and animates Opacity as well when the two differ.
        /// Returns false, leaving storyboard null, when either brush is not a SolidColorBrush or
        /// LinearGradientBrush or when their shapes cannot be paired.
        /// </summary>
        private static bool TryCreateBackgroundBrushAnimation(Control control, Brush newBrush, Duration duration, FillBehavior fillBehavior, out Storyboard storyboard)
        {
            storyboard = null;

            // Get current brush background type
            var solidColorBrush = control.Background as SolidColorBrush;
            var linearGradientBrush = control.Background as LinearGradientBrush;

            if (solidColorBrush == null && linearGradientBrush == null)
            {
                return false;
            }

            // Get new brush background type
            var newSolidColorBrush = newBrush as SolidColorBrush;
            var newLinearGradientBrush = newBrush as LinearGradientBrush;

            if (newSolidColorBrush == null && newLinearGradientBrush == null)
            {
                return false;
            }

            // Return false if we can not smoothly animate between current and new brush background type
            if ((solidColorBrush != null && newSolidColorBrush == null) || (linearGradientBrush != null && newLinearGradientBrush == null))
            {
                // Allowed pairs are solid to solid, gradient to solid and gradient to gradient;
                // solid to gradient is rejected.
                return false;
            }

            // One color animation per current color: 1 for a solid brush, otherwise the current
            // gradient's stop count.
            var currentCount = solidColorBrush != null ? 1 : linearGradientBrush.GradientStops.Count;

            // Gradient to gradient needs equal stop counts, so 3 stops to 3 passes while 3 to 2 is
            // rejected. A current count of 1 skips the test, and then only stop 0 is paired.
            if (currentCount != 1 && newSolidColorBrush == null && currentCount != newLinearGradientBrush.GradientStops.Count)
            {
                return false;
            }

            // Storyboard
            storyboard = new Storyboard { FillBehavior = fillBehavior };

            // ColorAnimation
            for (int i = 0; i < currentCount; i++)
            {
                // The target is the solid color for every stop, or the new gradient's stop at the
                // same index.
                var newColor = newSolidColorBrush != null
                    ? newSolidColorBrush.Color
                    : newLinearGradientBrush.GradientStops[i].Color;

                // The single key frame sits at the end of duration, so the color moves linearly
                // from its displayed value to the target; a 200 ms duration gives one frame at 200
                // ms.
                var colorKeyFrameCollection = new ColorKeyFrameCollection
                {
                    new LinearColorKeyFrame
                    {
                        Value = newColor,
                        KeyTime = KeyTime.FromTimeSpan(duration.TimeSpan)
                    }
                };

                var colorAnimationUsingKeyFrames = new ColorAnimationUsingKeyFrames
                {
                    KeyFrames = colorKeyFrameCollection
                };

                // Each animation targets the control and reaches the color through Background, so
                // the path resolves against whatever brush is set when the storyboard begins. For
                // gradients, i is placed into the path, so i = 1 targets the second stop.
                Storyboard.SetTarget(colorAnimationUsingKeyFrames, control);
                Storyboard.SetTargetProperty(
                    colorAnimationUsingKeyFrames,
                    solidColorBrush != null
                        ? new PropertyPath("Background.(SolidColorBrush.Color)")
                        : new PropertyPath(Format.Invariant("Background.(LinearGradientBrush.GradientStops)[{0}].(GradientStop.Color)", i)));

                storyboard.Children.Add(colorAnimationUsingKeyFrames);
            }

            // DoubleAnimation
            var currentOpacity = solidColorBrush != null ? solidColorBrush.Opacity : linearGradientBrush.Opacity;
            var newOpacity = newSolidColorBrush != null ? newSolidColorBrush.Opacity : newLinearGradientBrush.Opacity;

            // Opacity is animated only when it differs, so two brushes with equal opacity get
            // color animations only.
            if (!currentOpacity.Equals(newOpacity))
            {
                var doubleKeyFrameCollection = new DoubleKeyFrameCollection
                {
                    new LinearDoubleKeyFrame
                    {
                        Value = newOpacity,
                        KeyTime = KeyTime.FromTimeSpan(duration.TimeSpan)
                    }
                };

                var doubleAnimationUsingKeyFrames = new DoubleAnimationUsingKeyFrames
                {
                    KeyFrames = doubleKeyFrameCollection
                };

                Storyboard.SetTarget(doubleAnimationUsingKeyFrames, control);
                Storyboard.SetTargetProperty(doubleAnimationUsingKeyFrames, new PropertyPath("Background.Opacity"));
                storyboard.Children.Add(doubleAnimationUsingKeyFrames);
            }

            // Returns true even when the storyboard holds only color animations.
            return true;
        }
    }
}
