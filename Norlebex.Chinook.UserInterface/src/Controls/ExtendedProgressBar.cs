/*
 * A progress bar that publishes a read-only percentage, PercentageValue (0 to 100, rounded to one
 * decimal), and can stop Value from going down. The static constructor replaces the ProgressBar
 * coercion of Value with OnCoerceValue, which runs the original callback first and then the
 * instance's CanDecline rule. Changes to Minimum, Maximum, Value, TimerTickTime or
 * TimerTickStepValue recompute the percentage and call UpdateTimer, which resets
 * TimerDependentValue to Value and restarts the timer. While TimerTickTime is positive, each tick
 * adds TimerTickStepValue to TimerDependentValue and recomputes the percentage, so the shown
 * percentage can keep moving between real Value updates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Norlebex.General.Core;
using Norlebex.General.Presentation;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class ExtendedProgressBar : ProgressBar
    {
        /// <summary>
        /// Value coercion callback that ProgressBar registers, captured before the override so
        /// OnCoerceValue can chain to it.
        /// </summary>
        private static readonly CoerceValueCallback OriginalCoerceValueCallback;

        /// <summary>
        /// One timer per instance, created in the constructor; it runs only while TimerTickTime is
        /// positive.
        /// </summary>
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Interval in whole seconds; zero or negative leaves the timer stopped.
        /// </summary>
        private int timerTickTime;
        /// <summary>
        /// Amount added to TimerDependentValue on every tick.
        /// </summary>
        private double timerTickStepValue;

        public static readonly DependencyProperty ShowPercentageProperty =
            DependencyProperty.Register("ShowPercentage",
                typeof(bool),
                typeof(ExtendedProgressBar),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty HorizontalOrientationProperty =
            DependencyProperty.Register("HorizontalOrientation",
                typeof(HorizontalOrientation),
                typeof(ExtendedProgressBar),
                new FrameworkPropertyMetadata(HorizontalOrientation.LeftToRight));

        public static readonly DependencyProperty LabelVisibilityProperty =
            DependencyProperty.Register("LabelVisibility",
                typeof(Visibility),
                typeof(ExtendedProgressBar),
                new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The key stays private so only UpdatePercentageValue can write the value, while bindings
        /// read the public PercentageValueProperty.
        /// </summary>
        private static readonly DependencyPropertyKey PercentageValuePropertyKey =
            DependencyProperty.RegisterReadOnly("PercentageValue",
                typeof(double),
                typeof(ExtendedProgressBar),
                new FrameworkPropertyMetadata(0.0d));

        public static readonly DependencyProperty PercentageValueProperty = PercentageValuePropertyKey.DependencyProperty;

        /// <summary>
        /// Written only by UpdateTimer and DispatcherTimerTick through this private key.
        /// </summary>
        private static readonly DependencyPropertyKey TimerDependentValuePropertyKey =
            DependencyProperty.RegisterReadOnly("TimerDependentValue",
                typeof(double),
                typeof(ExtendedProgressBar),
                new FrameworkPropertyMetadata(0.0d));

        public static readonly DependencyProperty TimerDependentValueProperty = TimerDependentValuePropertyKey.DependencyProperty;

        /// <summary>
        /// Keeps the default value and the changed callback that ProgressBar registers for Value,
        /// and swaps only the coercion step. The original callback must be read before
        /// OverrideMetadata, because OnCoerceValue calls it.
        /// </summary>
        static ExtendedProgressBar()
        {
            var rangebaseValuePropertyMetadata = ValueProperty.GetMetadata(typeof(ProgressBar));

            OriginalCoerceValueCallback = rangebaseValuePropertyMetadata.CoerceValueCallback;

            ValueProperty.OverrideMetadata(
            typeof(ExtendedProgressBar),
            new FrameworkPropertyMetadata(rangebaseValuePropertyMetadata.DefaultValue, rangebaseValuePropertyMetadata.PropertyChangedCallback, OnCoerceValue));
        }

        /// <summary>
        /// With CanDecline true by default, Value behaves like a normal ProgressBar until a caller
        /// turns it off. The timer is only wired here and does not start until UpdateTimer sees a
        /// positive TimerTickTime.
        /// </summary>
        public ExtendedProgressBar()
        {
            CanDecline = true;
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimerTick;
        }

        public bool ShowPercentage
        {
            get
            {
                return (bool)GetValue(ShowPercentageProperty);
            }
            set
            {
                SetValue(ShowPercentageProperty, value);
            }
        }

        public HorizontalOrientation HorizontalOrientation
        {
            get
            {
                return (HorizontalOrientation)GetValue(HorizontalOrientationProperty);
            }
            set
            {
                SetValue(HorizontalOrientationProperty, value);
            }
        }

        public Visibility LabelVisibility
        {
            get
            {
                return (Visibility)GetValue(LabelVisibilityProperty);
            }
            set
            {
                SetValue(LabelVisibilityProperty, value);
            }
        }

        public double PercentageValue
        {
            get
            {
                return (double)GetValue(PercentageValueProperty);
            }
            private set
            {
                SetValue(PercentageValuePropertyKey, value);
            }
        }

        public double TimerDependentValue
        {
            get
            {
                return (double)GetValue(TimerDependentValueProperty);
            }
            private set
            {
                SetValue(TimerDependentValuePropertyKey, value);
            }
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            UpdatePercentageValue();
            UpdateTimer();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            UpdatePercentageValue();
            UpdateTimer();
        }

        /// <summary>
        /// UpdatePercentageValue runs before UpdateTimer, so it reads the TimerDependentValue that
        /// held before UpdateTimer resets it to the new Value.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            UpdatePercentageValue();
            UpdateTimer();
        }

        /// <summary>
        /// When false, CoerceValue keeps any new Value from dropping below the current one.
        /// Changing this flag does not re-coerce a Value that is already set.
        /// </summary>
        public bool CanDecline { get; set; }

        /// <summary>
        /// Setting this restarts the timer and snaps TimerDependentValue back to Value. For
        /// example, 2 makes the timer tick every 2 seconds.
        /// </summary>
        public int TimerTickTime
        {
            private get
            {
                return timerTickTime;
            }
            set
            {
                timerTickTime = value;
                UpdateTimer();
            }
        }

        /// <summary>
        /// Setting this also restarts the timer, so tick progress made before the change is
        /// discarded.
        /// </summary>
        public double TimerTickStepValue
        {
            private get
            {
                return timerTickStepValue;
            }
            set
            {
                timerTickStepValue = value;
                UpdateTimer();
            }
        }

        /// <summary>
        /// TimerDependentValue is not capped at Maximum; only the percentage is clamped. For
        /// example, range 0..100, Value 40 and step 5: after three ticks TimerDependentValue is 55
        /// and the percentage is 55; after thirteen ticks it is 105 and the percentage is 100.
        /// </summary>
        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            TimerDependentValue += this.timerTickStepValue;
            UpdatePercentageValue();
        }

        /// <summary>
        /// Stopping first lets the new Interval and the reset value take effect together. Any value
        /// gained from ticks is dropped in favour of the current Value.
        /// </summary>
        private void UpdateTimer()
        {
            dispatcherTimer.Stop();
            TimerDependentValue = this.Value;
            if (this.timerTickTime > 0)
            {
                // The three-argument TimeSpan constructor takes hours, minutes and seconds, so the
                // field counts whole seconds.
                dispatcherTimer.Interval = new TimeSpan(0, 0, timerTickTime);
                dispatcherTimer.Start();
            }
        }

        private void UpdatePercentageValue()
        {
            double result = 0;
            // A zero-width range, such as Minimum equal to Maximum, leaves the result at 0 instead
            // of dividing by zero.
            if (Math.Abs(this.Maximum - this.Minimum) > 0)
            {
                // Scales the offset from Minimum by the range width, e.g. range 0..200 with
                // value 50 gives 25; range 50..150 with value 100 gives 50.
                result = (100 / Math.Abs(this.Maximum - this.Minimum)) * (TimerDependentValue - this.Minimum);
            }

            // A TimerDependentValue below Minimum gives a negative result, which is raised to 0
            // here.
            if (result < 0)
            {
                result = 0;
            }
            if (result > 100)
            {
                result = 100;
            }

            // For example, 33.333 becomes 33.3. Math.Round uses round-half-to-even by default.
            this.PercentageValue = Math.Round(result, 1);
        }

        /// <summary>
        /// Runs the ProgressBar coercion first, if one was registered, and then applies the
        /// instance's CanDecline rule to that result. For objects that are not ExtendedProgressBar,
        /// only the original callback applies.
        /// </summary>
        private static object OnCoerceValue(DependencyObject d, object value)
        {
            double newValue = (double)value;
            if (OriginalCoerceValueCallback != null)
            {
                newValue = (double)OriginalCoerceValueCallback(d, value);
            }

            var progressBar = d as ExtendedProgressBar;
            if (progressBar != null)
            {
                newValue = progressBar.CoerceValue(newValue);
            }

            return newValue;
        }

        /// <summary>
        /// For example, with a current Value of 60 and CanDecline false, a request for 40 is
        /// coerced to 60, while 70 passes unchanged.
        /// </summary>
        private double CoerceValue(double newValue)
        {
            if (CanDecline)
            {
                return newValue;
            }

            return Math.Max(newValue, this.Value);
        }
    }
}
