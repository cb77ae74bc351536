/*
 * Templated control that uses a default style keyed to its own type and carries a Wizard object.
 * The CLR wrapper is marked obsolete and its message points callers to DataContext, while the
 * dependency property stays registered.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class WizardStepsControl : Control
    {
        public static readonly DependencyProperty WizardProperty = DependencyProperty.Register("Wizard",
            typeof(object),
            typeof(WizardStepsControl),
            new FrameworkPropertyMetadata(null));

        static WizardStepsControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardStepsControl), new FrameworkPropertyMetadata(typeof(WizardStepsControl)));
        }

        /// <summary>
        /// Obsolete applies only to this wrapper. XAML bindings or SetValue calls on WizardProperty
        /// raise no warning.
        /// </summary>
        [Obsolete("Use DataContext directly")]
        public object Wizard
        {
            get { return GetValue(WizardProperty); }
            set { SetValue(WizardProperty, value); }
        }
    }
}
