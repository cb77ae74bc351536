/*
 * Declares the nullable IndicatorType attached property AnimationIndicatorType with plain get and
 * set accessors. The property is registered without a change callback, so setting a value triggers
 * nothing inside this class. The class only stores the value on the object and returns it; its
 * default is null, meaning no indicator type has been chosen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    /// <summary>
    /// Class for animting the indicator circle of the <see cref="IndicatorButton"/>.
    /// </summary>
    public static class IndicatorAnimationHelper
    {
        /// <summary>
        /// Identifies the <see cref="AnimationIndicatorType"/> attached property.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertyDocumentationMustBeginWithCorrectText", Justification = "Standard comment.")]
        public static readonly DependencyProperty AnimationIndicatorTypeProperty =
            DependencyProperty.RegisterAttached(
            "AnimationIndicatorType",
            typeof(IndicatorType?),
            typeof(IndicatorAnimationHelper),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Gets the value of the <c>AnimationIndicatorType</c> attached property.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Standard comment.")]
        public static IndicatorType? GetAnimationIndicatorType(DependencyObject dp)
        {
            // The cast to IndicatorType? also covers the null default.
            return (IndicatorType?)dp.GetValue(AnimationIndicatorTypeProperty);
        }

        /// <summary>
        /// Sets the value of the <c>AnimationIndicatorType</c> attached property.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Standard comment.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1618:GenericTypeParametersMustBeDocumented", Justification = "Standard comment.")]
        public static void SetAnimationIndicatorType(DependencyObject dp, IndicatorType? value)
        {
            // Passing null stores null as a local value; it does not clear the property.
            dp.SetValue(AnimationIndicatorTypeProperty, value);
        }
    }
}
