/*
 * Provides attached properties that animate the scale and opacity of a FrameworkElement: a grow-in
 * or shrink-out when its Visibility changes, and a repeated pulse when a trigger value changes.
 * Enabling IsFadeInOutEffectEnabled registers VisibilityChanged with a per-thread notifier
 * monitor. TriggerValue has its own change callback, which uses the new value or an optional
 * converter to decide whether to pulse. Each animation is built in a new Storyboard and skipped
 * when AnimationsHelper reports optional animations disabled. A FadeContext marks the element as
 * animating, so changes that arrive during the animation are ignored, and restores the element
 * when the storyboard completes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Norlebex.General.Presentation;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    public static class FrameworkElementEffectHelper
    {
        /// <summary>
        /// One monitor per thread, created lazily on first use with that thread's current
        /// dispatcher.
        /// </summary>
        [ThreadStatic]
        private static PropertyChangeNotifiersMonitor _notifiersMonitor;

        #region IsFadeInOut

        public static readonly DependencyProperty IsFadeInOutEffectEnabledProperty =
            DependencyProperty.RegisterAttached("IsFadeInOutEffectEnabled", typeof(bool), typeof(FrameworkElementEffectHelper), new FrameworkPropertyMetadata(false, IsFadeInOutEffectEnabledChanged));

        public static bool GetIsFadeInOutEffectEnabled(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsFadeInOutEffectEnabledProperty);
        }

        public static void SetIsFadeInOutEffectEnabled(DependencyObject dp, bool value)
        {
            dp.SetValue(IsFadeInOutEffectEnabledProperty, value);
        }

        /// <summary>
        /// Ignores targets that are not FrameworkElements. DispatchCleanup runs on every change of
        /// the value. A new Visibility registration is made only when the value becomes true, and
        /// turning it off registers nothing.
        /// </summary>
        private static void IsFadeInOutEffectEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            var notifiersMonitor = GetNotifiersMonitorForCurrentThread();
            notifiersMonitor.DispatchCleanup();

            if ((bool)e.NewValue)
            {
                notifiersMonitor.RegisterNotification(frameworkElement,
                    "Visibility",
                    VisibilityChanged);
            }
        }

        /// <summary>
        /// Event when an UI element's visibility modifies.
        /// </summary>
        /// <param name="sender">The element object being modified.</param>
        /// <param name="e">The attributes of the event occurred.</param>
        private static void VisibilityChanged(object sender, EventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            // Visibility changes made by the fades themselves, such as the fade-out forcing
            // Visible, arrive while a context is attached and are ignored here.
            if (FadeContext.IsFadeAnimationRunning(frameworkElement))
            {
                return;
            }

            var visibility = (Visibility)frameworkElement.Visibility;
            switch (visibility)
            {
                case Visibility.Visible:
                    PlayFadeInStoryboard(frameworkElement);
                    break;

                // Hidden and Collapsed both fade out, but only on a loaded element; an element
                // that is not loaded just takes the new value without animation.
                default:
                    if (frameworkElement.IsLoaded)
                    {
                        PlayFadeOutStoryboard(frameworkElement);
                    }

                    break;
            }
        }

        #endregion

        #region TriggerEffectCount

        /// <summary>
        /// Number of pulse passes played for each trigger. With the default of 0,
        /// AddTriggerEffectAnimation adds nothing.
        /// </summary>
        public static readonly DependencyProperty TriggerEffectCountProperty =
            DependencyProperty.RegisterAttached("TriggerEffectCount", typeof(int), typeof(FrameworkElementEffectHelper), new FrameworkPropertyMetadata(0));

        public static int GetTriggerEffectCount(DependencyObject dp)
        {
            return (int)dp.GetValue(TriggerEffectCountProperty);
        }

        public static void SetTriggerEffectCount(DependencyObject dp, int value)
        {
            dp.SetValue(TriggerEffectCountProperty, value);
        }

        /// <summary>
        /// Only changes of this value are acted on, in TriggerValueChanged. A non-null value also
        /// makes a fade-in use the pulse instead of the plain grow.
        /// </summary>
        public static readonly DependencyProperty TriggerValueProperty =
            DependencyProperty.RegisterAttached("TriggerValue", typeof(object), typeof(FrameworkElementEffectHelper), new FrameworkPropertyMetadata(null, TriggerValueChanged));

        public static object GetTriggerValue(DependencyObject dp)
        {
            return dp.GetValue(TriggerValueProperty);
        }

        public static void SetTriggerValue(DependencyObject dp, object value)
        {
            dp.SetValue(TriggerValueProperty, value);
        }

        public static readonly DependencyProperty TriggerValueConverterProperty =
            DependencyProperty.RegisterAttached("TriggerValueConverter", typeof(IValueConverter), typeof(FrameworkElementEffectHelper), new FrameworkPropertyMetadata(null));

        public static IValueConverter GetTriggerValueConverter(DependencyObject dp)
        {
            return (IValueConverter)dp.GetValue(TriggerValueConverterProperty);
        }

        public static void SetTriggerValueConverter(DependencyObject dp, IValueConverter value)
        {
            dp.SetValue(TriggerValueConverterProperty, value);
        }

        public static readonly DependencyProperty TriggerValueConverterParameterProperty =
            DependencyProperty.RegisterAttached("TriggerValueConverterParameter", typeof(object), typeof(FrameworkElementEffectHelper), new FrameworkPropertyMetadata(null));

        public static object GetTriggerValueConverterParameter(DependencyObject dp)
        {
            return dp.GetValue(TriggerValueConverterParameterProperty);
        }

        public static void SetTriggerValueConverterParameter(DependencyObject dp, object value)
        {
            dp.SetValue(TriggerValueConverterParameterProperty, value);
        }

        private static void TriggerValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            if (FadeContext.IsFadeAnimationRunning(frameworkElement))
            {
                return;
            }

            // The type of the new value picks the rule. A Visibility pulses only when the fade
            // effect is off and the value is either the first one (old value null) or a change to
            // Visible from another value: Collapsed to Visible pulses, Visible to Hidden does not.
            // A bool pulses when true. Any other value, null included, pulses only if a converter
            // is set and returns true; with no converter nothing happens.
            bool triggerEffect = false;
            if (e.NewValue is Visibility)
            {
                triggerEffect = !GetIsFadeInOutEffectEnabled(frameworkElement)
                    && ((e.OldValue == null) || ((Visibility)e.NewValue == Visibility.Visible) && ((Visibility)e.OldValue != Visibility.Visible));
            }
            else if (e.NewValue is bool)
            {
                triggerEffect = (bool)e.NewValue;
            }
            else if (GetTriggerValueConverter(frameworkElement) != null)
            {
                var converter = GetTriggerValueConverter(frameworkElement);
                var parameter = GetTriggerValueConverterParameter(frameworkElement);
                // The converter is asked for a bool using the invariant culture, and a result that
                // is not a bool counts as false.
                var convertedValue = converter.Convert(e.NewValue, typeof(bool), parameter, CultureInfo.InvariantCulture);
                triggerEffect = (convertedValue is bool) ? (bool)convertedValue : false;
            }

            if (triggerEffect)
            {
                PlayTriggerEffectStoryboard(frameworkElement);
            }
        }

        #endregion

        private static PropertyChangeNotifiersMonitor GetNotifiersMonitorForCurrentThread()
        {
            var notifiersMonitor = _notifiersMonitor;
            if (notifiersMonitor == null)
            {
                _notifiersMonitor = notifiersMonitor = new PropertyChangeNotifiersMonitor(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }

            return notifiersMonitor;
        }

        #region Trigger

        /// <summary>
        /// Durations in milliseconds. The fade-in grows for 300 and shrinks for 200, ending at 500.
        /// The fade-out uses the 200 shrink alone. Pulse passes start 600 plus 300, that is 900,
        /// apart.
        /// </summary>
        private const int GrowDurationMillis = 300;
        private const int ShrinkDurationMillis = 200;
        private const int TriggerEffectDurationMillis = 600;
        private const int TriggerEffectPauseDurationMillis = 300;
        /// <summary>
        /// Also used as the starting scale of the fade-in and as the starting opacity of its
        /// opacity ramp, both 0.
        /// </summary>
        private const double MinSizeRatio = 0;
        private const double FadeInGrowSizeRatio = 1.1;

        /// <summary>
        /// Pulses from the element's normal size: the scale starts at 1 around the centre, and no
        /// opacity animation is added. FillBehavior.Stop lets the animated values fall back when
        /// the storyboard ends, and the FadeInContext then clears the transform.
        /// </summary>
        private static void PlayTriggerEffectStoryboard(FrameworkElement frameworkElement)
        {
            if (AnimationsHelper.GetOptionalAnimationsEnabled(frameworkElement))
            {
                var storyboard = new Storyboard
                {
                    FillBehavior = FillBehavior.Stop
                };
                storyboard.AddTriggerEffectAnimation(frameworkElement, false);

                // The animations target ScaleX and ScaleY of a ScaleTransform inside
                // RenderTransform, so that transform must be in place before Begin; the origin
                // makes the scaling happen around the centre.
                frameworkElement.RenderTransform = new ScaleTransform(1, 1);
                frameworkElement.RenderTransformOrigin = new Point(0.5, 0.5);

                // Attached before Begin, so the element already counts as animating when the
                // storyboard starts.
                FadeInContext.Attach(frameworkElement, storyboard);

                storyboard.Begin();
            }
        }

        private static void PlayFadeInStoryboard(FrameworkElement frameworkElement)
        {
            if (AnimationsHelper.GetOptionalAnimationsEnabled(frameworkElement))
            {
                var storyboard = new Storyboard
                {
                    FillBehavior = FillBehavior.Stop
                };
                // A non-null trigger value makes the fade-in a pulse with an opacity ramp instead
                // of the grow-and-settle animation.
                if (GetTriggerValue(frameworkElement) != null)
                {
                    storyboard.AddTriggerEffectAnimation(frameworkElement, true);
                }
                else
                {
                    storyboard.AddFadeInAnimation(frameworkElement);
                }

                // The scale starts at 0, so both fade-in variants grow from nothing around the
                // centre.
                frameworkElement.RenderTransform = new ScaleTransform(MinSizeRatio, MinSizeRatio);
                frameworkElement.RenderTransformOrigin = new Point(0.5, 0.5);

                FadeInContext.Attach(frameworkElement, storyboard);

                storyboard.Begin();
            }
        }

        /// <summary>
        /// Scale goes from the base value 0 to 1.1 at 300 ms and settles to 1 at 500 ms, while
        /// opacity goes from 0 to 1 over the first 300 ms. Both scale axes share one key frame
        /// collection, so they always stay equal.
        /// </summary>
        private static void AddFadeInAnimation(this Storyboard storyboard, FrameworkElement frameworkElement)
        {
            var PathRange = new DoubleKeyFrameCollection
            {
                new LinearDoubleKeyFrame { Value = FadeInGrowSizeRatio, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(GrowDurationMillis)) },
                new LinearDoubleKeyFrame { Value = 1, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(GrowDurationMillis + ShrinkDurationMillis)) }
            };

            var scaleXAnimation = new DoubleAnimationUsingKeyFrames { KeyFrames = PathRange };
            Storyboard.SetTarget(scaleXAnimation, frameworkElement);
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleX)"));

            var scaleYAnimation = new DoubleAnimationUsingKeyFrames { KeyFrames = PathRange };
            Storyboard.SetTarget(scaleYAnimation, frameworkElement);
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleY)"));

            var opacityAnimation = new DoubleAnimationUsingKeyFrames();
            opacityAnimation.KeyFrames = new DoubleKeyFrameCollection
            {
                new LinearDoubleKeyFrame { Value = MinSizeRatio, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)) },
                new LinearDoubleKeyFrame { Value = 1, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(GrowDurationMillis)) }
            };
            Storyboard.SetTarget(opacityAnimation, frameworkElement);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("(UIElement.Opacity)"));

            storyboard.Children.Add(scaleXAnimation);
            storyboard.Children.Add(scaleYAnimation);
            storyboard.Children.Add(opacityAnimation);
        }

        /// <summary>
        /// Builds effectCount passes of a damped pulse. Each pass swings the scale above and below
        /// 1 with shrinking amplitude, from 1.35 and 0.65 down to 1.06, and ends at 1 after 1.4 s
        /// of key frames.
        /// </summary>
        private static void AddTriggerEffectAnimation(this Storyboard storyboard, FrameworkElement frameworkElement, bool addFadeInEffect)
        {
            int effectCount = GetTriggerEffectCount(frameworkElement);
            if (effectCount == 0)
            {
                return;
            }

            // With the fade-in, the first pass is delayed by 0.1 s inside its key frames, and each
            // later pass is delayed by 0.1 s through its BeginTime. For example, with two passes,
            // pass 0 has BeginTime 0 and key frames from 0.25 s to 1.5 s. Pass 1 has BeginTime 0.1
            // s plus 900 ms, which is 1.0 s, so its key frames play from 1.15 s to 2.4 s. Without
            // the fade-in, the BeginTimes are 0 and 900 ms.
            var fadeDelay = (addFadeInEffect ? TimeSpan.FromSeconds(0.1) : new TimeSpan());

            for (int i = 0; i < effectCount; i++)
            {
                var effectBegin = (i == 0 ? fadeDelay : new TimeSpan());
                var effectPause = (i != 0 ? fadeDelay : new TimeSpan());

                var PathRange = new DoubleKeyFrameCollection
                {
                    new LinearDoubleKeyFrame { Value = 1.35, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.15)) },
                    new LinearDoubleKeyFrame { Value = 0.65, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.3)) },
                    new LinearDoubleKeyFrame { Value = 1.35, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.45)) },
                    new LinearDoubleKeyFrame { Value = 0.65, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.6)) },
                    new LinearDoubleKeyFrame { Value = 1.3, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.75)) },
                    new LinearDoubleKeyFrame { Value = 0.76, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.9)) },
                    new LinearDoubleKeyFrame { Value = 1.18, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(1.05)) },
                    new LinearDoubleKeyFrame { Value = 0.88, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(1.2)) },
                    new LinearDoubleKeyFrame { Value = 1.06, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(1.35)) },
                    new LinearDoubleKeyFrame { Value = 1, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(1.4)) }
                };

                var scaleXAnimation = new DoubleAnimationUsingKeyFrames()
                {
                    BeginTime = (effectPause + TimeSpan.FromMilliseconds(i * (TriggerEffectDurationMillis + TriggerEffectPauseDurationMillis))),
                    KeyFrames = PathRange
                };
                Storyboard.SetTarget(scaleXAnimation, frameworkElement);
                Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleX)"));

                var scaleYAnimation = new DoubleAnimationUsingKeyFrames()
                {
                    BeginTime = (effectPause + TimeSpan.FromMilliseconds(i * (TriggerEffectDurationMillis + TriggerEffectPauseDurationMillis))),
                    KeyFrames = PathRange
                };
                Storyboard.SetTarget(scaleYAnimation, frameworkElement);
                Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleY)"));

                storyboard.Children.Add(scaleXAnimation);
                storyboard.Children.Add(scaleYAnimation);

                // Each pass adds an opacity ramp from 0 that starts at storyboard time 0. It
                // reaches 1 at 0.2 s for the first pass and at 0.1 s for later passes.
                if (addFadeInEffect)
                {
                    var opacityAnimation = new DoubleAnimationUsingKeyFrames();
                    opacityAnimation.KeyFrames = new DoubleKeyFrameCollection
                    {
                        new LinearDoubleKeyFrame { Value = 0, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)) },
                        new LinearDoubleKeyFrame { Value = 1, KeyTime = KeyTime.FromTimeSpan(effectBegin + TimeSpan.FromSeconds(0.1)) }
                    };
                    Storyboard.SetTarget(opacityAnimation, frameworkElement);
                    Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("(UIElement.Opacity)"));

                    storyboard.Children.Add(opacityAnimation);
                }
            }
        }
        #endregion

        /// <summary>
        /// Plays only for a loaded element whose Visibility has just left Visible. Scale and
        /// opacity both go from 1 to 0 over 200 ms, and on completion the context puts the hidden
        /// value back. With optional animations off, nothing runs and the element simply stays
        /// hidden.
        /// </summary>
        private static void PlayFadeOutStoryboard(FrameworkElement frameworkElement)
        {
            if (AnimationsHelper.GetOptionalAnimationsEnabled(frameworkElement))
            {
                var storyboard = new Storyboard
                {
                    FillBehavior = FillBehavior.Stop
                };
                // Must come before Visible is forced below, because the context captures the
                // current local Visibility, which here is the new hidden value or its binding.
                FadeOutContext.Attach(frameworkElement, storyboard);

                // Forced so that the shrink can be seen; the context already attached keeps the
                // resulting Visibility change from starting a fade-in.
                frameworkElement.Visibility = Visibility.Visible;

                var DoubleKeyFrameCollection = new DoubleKeyFrameCollection
                {
                    new LinearDoubleKeyFrame { Value = 0f, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(ShrinkDurationMillis)) }
                };

                var scaleXAnimation = new DoubleAnimationUsingKeyFrames { KeyFrames = DoubleKeyFrameCollection };
                Storyboard.SetTarget(scaleXAnimation, frameworkElement);
                Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleX)"));

                var scaleYAnimation = new DoubleAnimationUsingKeyFrames { KeyFrames = DoubleKeyFrameCollection };
                Storyboard.SetTarget(scaleYAnimation, frameworkElement);
                Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(FrameworkElement.RenderTransform).(ScaleTransform.ScaleY)"));

                var opacityAnimation = new DoubleAnimationUsingKeyFrames();
                opacityAnimation.KeyFrames = new DoubleKeyFrameCollection
                {
                    new LinearDoubleKeyFrame { Value = 1f, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)) },
                    new LinearDoubleKeyFrame { Value = 0f, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(ShrinkDurationMillis)) }
                };
                Storyboard.SetTarget(opacityAnimation, frameworkElement);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("(UIElement.Opacity)"));

                storyboard.Children.Add(scaleXAnimation);
                storyboard.Children.Add(scaleYAnimation);
                storyboard.Children.Add(opacityAnimation);

                // Set before Begin: the single 0 key frame shrinks each axis from this scale of 1.
                frameworkElement.RenderTransform = new ScaleTransform(1, 1);
                frameworkElement.RenderTransformOrigin = new Point(0.5, 0.5);

                storyboard.Begin();
            }
        }
    }
}
