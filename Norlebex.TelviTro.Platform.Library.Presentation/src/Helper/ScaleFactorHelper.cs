/*
 * Attached properties carry DPI scaling state on elements: a monitor scale factor written by
 * PerMonitorWindowScaler, a separate scale factor, and a layout transform read by
 * LayoutTransformFromPlacementTargetConverter. Changes to either factor are announced through
 * static events with no sender, so listeners learn that some element changed but not which one.
 * Attached min/max width and height values become bindings that set the element's own size limits.
 * Each limit is the attached value multiplied by ScaleFactor on the same element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Collection of helper methods and dependency properties for per monitor dpi awareness.
    /// </summary>
    public static class ScaleFactorHelper
    {
        /// <summary>
        /// Identity scale, the default of both factor properties.
        /// </summary>
        public const double DefaultScaleFactor = 1.0;

        #region MonitorScaleFactor

        /// <summary>
        /// Set on a window root when its DPI changes. It is not inherited, so only the element it
        /// was set on reports the value.
        /// </summary>
        public static readonly DependencyProperty MonitorScaleFactorProperty = DependencyProperty.RegisterAttached(
            "MonitorScaleFactor",
            typeof(double),
            typeof(ScaleFactorHelper),
            new FrameworkPropertyMetadata(DefaultScaleFactor, FrameworkPropertyMetadataOptions.None, OnMonitorScaleFacorChanged));

        /// <summary>
        /// Static and shared by every element; subscribers stay referenced until they unsubscribe.
        /// </summary>
        public static event EventHandler MonitorScaleFactorChanged;

        public static double GetMonitorScaleFactor(UIElement element)
        {
            return (double)element.GetValue(MonitorScaleFactorProperty);
        }

        public static void SetMonitorScaleFactor(UIElement element, double value)
        {
            element.SetValue(MonitorScaleFactorProperty, value);
        }

        /// <summary>
        /// Runs only when the stored value actually changes, and forwards through Notify with a
        /// null sender and empty args.
        /// </summary>
        private static void OnMonitorScaleFacorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MonitorScaleFactorChanged.Notify(null, EventArgs.Empty);
        }

        #endregion

        #region ScaleFactor

        /// <summary>
        /// Distinct from MonitorScaleFactor: nothing here copies one into the other. This is the
        /// factor the min/max bindings multiply by.
        /// </summary>
        public static readonly DependencyProperty ScaleFactorProperty = DependencyProperty.RegisterAttached(
            "ScaleFactor",
            typeof(double),
            typeof(ScaleFactorHelper),
            new FrameworkPropertyMetadata(DefaultScaleFactor, FrameworkPropertyMetadataOptions.None, OnScaleFacorChanged));

        /// <summary>
        /// Raised for a change on any element, with no sender.
        /// </summary>
        public static event EventHandler ScaleFactorChanged;

        private static void OnScaleFacorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleFactorChanged.Notify(null, EventArgs.Empty);
        }

        public static double GetScaleFactor(UIElement element)
        {
            return (double)element.GetValue(ScaleFactorProperty);
        }

        public static void SetScaleFactor(UIElement element, double value)
        {
            element.SetValue(ScaleFactorProperty, value);
        }

        #endregion

        #region LayoutTransform

        /// <summary>
        /// Holds a Transform for consumers such as LayoutTransformFromPlacementTargetConverter;
        /// setting it does not change the element's own LayoutTransform.
        /// </summary>
        public static readonly DependencyProperty LayoutTransformProperty =
            DependencyProperty.RegisterAttached(
                "LayoutTransform",
                typeof(Transform),
                typeof(ScaleFactorHelper),
                new FrameworkPropertyMetadata(null));

        public static Transform GetLayoutTransform(UIElement element)
        {
            return (Transform)element.GetValue(LayoutTransformProperty);
        }

        public static void SetLayoutTransform(UIElement element, Transform value)
        {
            element.SetValue(LayoutTransformProperty, value);
        }

        #endregion

        #region Min/Max Width/Height

        /// <summary>
        /// The NaN default means no scaled limit until a value is set, and the first set creates
        /// the binding.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.RegisterAttached(
                "MinWidth",
                typeof(double),
                typeof(ScaleFactorHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMinWidthChanged));

        /// <summary>
        /// Each change rebinds FrameworkElement.MinWidth, and SetBinding replaces the previous
        /// binding, so repeated sets leave one binding. Elements that are not FrameworkElements are
        /// ignored. E.g. ScaleFactor 1.5 and an attached MinWidth of 200 give a MinWidth of 300.
        /// </summary>
        private static void OnMinWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // The binding reads both values live, so later ScaleFactor changes update MinWidth
            // without rebinding.
            MultiBinding binding = CreateMinOrMaxSizeBinding(MinWidthProperty);
            element.SetBinding(FrameworkElement.MinWidthProperty, binding);
        }

        public static double GetMinWidth(UIElement element)
        {
            return (double)element.GetValue(MinWidthProperty);
        }

        public static void SetMinWidth(UIElement element, double value)
        {
            element.SetValue(MinWidthProperty, value);
        }

        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.RegisterAttached(
                "MaxWidth",
                typeof(double),
                typeof(ScaleFactorHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMaxWidthChanged));

        /// <summary>
        /// Same pattern as MinWidth, targeting MaxWidth.
        /// </summary>
        private static void OnMaxWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            MultiBinding binding = CreateMinOrMaxSizeBinding(MaxWidthProperty);
            element.SetBinding(FrameworkElement.MaxWidthProperty, binding);
        }

        public static double GetMaxWidth(UIElement element)
        {
            return (double)element.GetValue(MaxWidthProperty);
        }

        public static void SetMaxWidth(UIElement element, double value)
        {
            element.SetValue(MaxWidthProperty, value);
        }

        public static readonly DependencyProperty MinHeightProperty =
            DependencyProperty.RegisterAttached(
                "MinHeight",
                typeof(double),
                typeof(ScaleFactorHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMinHeightChanged));

        /// <summary>
        /// Same pattern as MinWidth, targeting MinHeight.
        /// </summary>
        private static void OnMinHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            MultiBinding binding = CreateMinOrMaxSizeBinding(MinHeightProperty);
            element.SetBinding(FrameworkElement.MinHeightProperty, binding);
        }

        public static double GetMinHeight(UIElement element)
        {
            return (double)element.GetValue(MinHeightProperty);
        }

        public static void SetMinHeight(UIElement element, double value)
        {
            element.SetValue(MinHeightProperty, value);
        }

        public static readonly DependencyProperty MaxHeightProperty =
            DependencyProperty.RegisterAttached(
                "MaxHeight",
                typeof(double),
                typeof(ScaleFactorHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMaxHeightChanged));

        /// <summary>
        /// Same pattern as MinWidth, targeting MaxHeight.
        /// </summary>
        private static void OnMaxHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            MultiBinding binding = CreateMinOrMaxSizeBinding(MaxHeightProperty);
            element.SetBinding(FrameworkElement.MaxHeightProperty, binding);
        }

        public static double GetMaxHeight(UIElement element)
        {
            return (double)element.GetValue(MaxHeightProperty);
        }

        public static void SetMaxHeight(UIElement element, double value)
        {
            element.SetValue(MaxHeightProperty, value);
        }

        /// <summary>
        /// Builds a one-way MultiBinding on the element itself, with ScaleFactor first and the
        /// attached size second. The converter multiplies them, so their order does not change the
        /// result.
        /// </summary>
        private static MultiBinding CreateMinOrMaxSizeBinding(DependencyProperty minOrMaxSizeDependencyProperty)
        {
            var binding = new MultiBinding
            {
                Converter = new MultiplyMultiValuesConverter()
            };

            var scaleFactorBinding = new Binding
            {
                RelativeSource = RelativeSource.Self,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath(ScaleFactorProperty)
            };

            var sizeBinding = new Binding
            {
                RelativeSource = RelativeSource.Self,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath(minOrMaxSizeDependencyProperty)
            };
            binding.Bindings.Add(scaleFactorBinding);
            binding.Bindings.Add(sizeBinding);
            return binding;
        }

        /// <summary>
        /// Private to the helper and used only by CreateMinOrMaxSizeBinding.
        /// </summary>
        private sealed class MultiplyMultiValuesConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                // Starts from 1 and multiplies every value whose text parses as a double; values
                // that do not parse are skipped and act as a factor of 1. E.g. 1.5 and 200 give
                // 300.
                double result = 1;
                foreach (object value in values)
                {
                    double doubleValue;
                    // ToString and TryParse both use the current culture, so a bound double
                    // round-trips through its text.
                    if (double.TryParse(value.ToString(), out doubleValue))
                    {
                        result = result * doubleValue;
                    }
                }

                return result;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }
}
