/*
 * Defines an inheritable IsChildWizard flag as an attached property.
 */
using System.Windows;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public static class WizardHelper
    {
        /// <summary>
        /// Inherits makes the value flow down the element tree, so setting true on a container
        /// makes every descendant read true unless it sets its own value. The default is false.
        /// </summary>
        public static readonly DependencyProperty IsChildWizardProperty = DependencyProperty.RegisterAttached("IsChildWizard", typeof(bool), typeof(WizardHelper), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetIsChildWizard(UIElement element, bool value)
        {
            element.SetValue(IsChildWizardProperty, value);
        }
        public static bool GetIsChildWizard(UIElement element)
        {
            return (bool)element.GetValue(IsChildWizardProperty);
        }
    }
}
