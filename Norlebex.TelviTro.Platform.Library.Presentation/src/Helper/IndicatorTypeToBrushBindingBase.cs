using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Base class for bind the value of a <see cref="IndicatorType"/> to a brush.
    /// </summary>
    public abstract class IndicatorTypeToBrushBindingBase : MultiBinding, IMultiValueConverter
    {
        /// <summary>
        /// Brush type to get
        /// </summary>
        public enum BrushType
        {
            /// <summary>
            /// Normal brush
            /// </summary>
            NormalBrush,

            /// <summary>
            /// Gradient brush
            /// </summary>
            GradientBrush
        }

        /// <summary>
        /// Gets a brush based on the specified <paramref name="indicatorType"/>.
        /// </summary>
        public abstract Brush GetBrush(BrushType brushType, IndicatorType indicatorType, FrameworkElement frameworkElement);

        /// <summary>
        /// Creates a new instance of the <see cref="IndicatorTypeToBrushBindingBase"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Parameter already validated.")]
        protected IndicatorTypeToBrushBindingBase(Binding indicatorBinding)
        {
            // The binding is its own converter, so Convert receives the element first and the
            // indicator type second.
            Converter = this;
            Mode = BindingMode.OneWay;
            // The self binding must go in first, so that it is Bindings[0] and becomes values[0]
            // in Convert.
            var selfBinding = GetSelfBinding();
            Bindings.Add(selfBinding);
            IndicatorBinding = indicatorBinding;

            TypeOfBrush = BrushType.NormalBrush;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Values already validated.")]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "MSDN advices not to re-implement these methods.")]
        [SuppressMessage("Microsoft.Design", "CA1125:UseGenericEventHandlerInstances", Justification = "Standard comment.")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are needed: the element itself and the indicator type; without
            // IndicatorBinding only one arrives and this throws.
            if (values.Length != 2)
            {
                throw new ArgumentException("IndicatorBinding not specified");
            }

            // Returns null while values are unset or of other types, for example UnsetValue before
            // the binding resolves.
            if (ValuesAreValid(values))
            {
                var control = (FrameworkElement)values[0];
                var indicatorType = (IndicatorType)values[1];
                return GetBrush(TypeOfBrush, indicatorType, control);
            }

            return null;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding is OneWay only, so converting back is never supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets the binding to the <see cref="IndicatorType"/>.
        /// 
        /// <para>
        /// This property is optimized for usage within XAML where it can be set as member of an element, e.g.:
        /// </para>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// <helper:IndicatorTypeToBrushBinding IndicatorBinding="{Binding Indicator}"/>
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        [ConstructorArgument("indicatorBinding")]
        public Binding IndicatorBinding
        {
            get
            {
                return GetBindingValue();
            }

            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Wrong warning. Values already validated.")]
            set
            {
                // Bindings[0] is the self binding, so more than one entry means the indicator
                // binding was already given.
                if (Bindings.Count > 1)
                {
                    throw new ArgumentException("The enum binding can only be specified once (either as constructor argument or as property)");
                }

                // A null value is ignored, so the constructor's null argument adds nothing.
                if (BindingValueIsValid(value))
                {
                    Bindings.Add(value);
                }
            }
        }

        /// <summary>
        /// Gets/sets which brush should be used when calling <see cref="Convert"/>.
        /// </summary>
        public BrushType TypeOfBrush
        {
            get;
            set;
        }

        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Standard comment.")]
        private Binding GetSelfBinding()
        {
            return new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self)
            };
        }

        private bool ValuesAreValid(object[] values)
        {
            if (!(values[0] is FrameworkElement) || !(values[1] is IndicatorType))
            {
                return false;
            }

            return true;
        }

        private Binding GetBindingValue()
        {
            if (Bindings.Count > 1)
            {
                // Index 1 is the indicator binding, which is always added after the self binding.
                return (Binding)Bindings[1];
            }

            return null;
        }

        private bool BindingValueIsValid(Binding bindingValue)
        {
            if (bindingValue == null)
            {
                return false;
            }

            return true;
        }
    }
}
