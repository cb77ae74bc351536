/*
 * Templated control that uses a default style keyed to its own type and carries a Wizard object
 * for that template to bind to. It also defines a nullable BasicWord attached property that any
 * element can carry. Its accessors check element with Guard.ArgumentNotNull before reading or
 * writing.
 */
using System.Windows;
using System.Windows.Controls;
using Norlebex.TelviTro.Platform.UiFramework.Localization;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class WizardButtonsControl : Control
    {
        public static readonly DependencyProperty WizardProperty = DependencyProperty.Register("Wizard",
            typeof(object),
            typeof(WizardButtonsControl),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Attached, so it can be set on elements other than this control. Null, the default, means
        /// no word is assigned.
        /// </summary>
        public static readonly DependencyProperty BasicWordProperty = DependencyProperty.RegisterAttached("BasicWord",
            typeof(BasicWord?),
            typeof(WizardButtonsControl),
            new FrameworkPropertyMetadata(null));

        static WizardButtonsControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardButtonsControl), new FrameworkPropertyMetadata(typeof(WizardButtonsControl)));
        }

        public object Wizard
        {
            get { return GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }

        public static BasicWord? GetBasicWord(DependencyObject element)
        {
            Guard.ArgumentNotNull(element, "element");
            return (BasicWord?)element.GetValue(BasicWordProperty);
        }

        public static void SetBasicWord(DependencyObject element, BasicWord? value)
        {
            Guard.ArgumentNotNull(element, "element");
            element.SetValue(BasicWordProperty, value);
        }
    }
}
