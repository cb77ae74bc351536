/*
 * Headered content control that adds a Footer object and a FooterTemplate next to the header and
 * content. ContentProperty marks Content as the target for child elements written in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Norlebex.Chinook.UserInterface.Controls
{
    [ContentProperty("Content")]
    public class WizardContentControl : HeaderedContentControl
    {
        /// <summary>
        /// Null by default. Unlike WindowControl's CustomHeader, it is not added to the logical
        /// tree.
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer",
            typeof(object),
            typeof(WizardContentControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register("FooterTemplate",
            typeof(DataTemplate),
            typeof(WizardContentControl),
            new FrameworkPropertyMetadata(null));

        public object Footer
        {
            get
            {
                return ((object)(base.GetValue(WizardContentControl.FooterProperty)));
            }
            set
            {
                base.SetValue(WizardContentControl.FooterProperty, value);
            }
        }

        /// <summary>
        /// The dependency property is registered as DataTemplate.
        /// </summary>
        public object FooterTemplate
        {
            get
            {
                return (base.GetValue(WizardContentControl.FooterTemplateProperty));
            }
            set
            {
                base.SetValue(WizardContentControl.FooterTemplateProperty, value);
            }
        }
    }
}
