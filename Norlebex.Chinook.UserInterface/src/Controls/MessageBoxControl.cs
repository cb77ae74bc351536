/*
 * Content control that carries a message box's style, its main instruction text and a template
 * selector for the detail area as dependency properties, for its template to bind to. The static
 * constructor makes WPF look up a default style keyed to MessageBoxControl instead of
 * ContentControl.
 */
using System.Windows;
using System.Windows.Controls;
using Norlebex.TelviTro.Platform.Library.Presentation.Controls;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class MessageBoxControl : ContentControl
    {
        /// <summary>
        /// Defaults to the enum's default value.
        /// </summary>
        public static readonly DependencyProperty MessageBoxStyleProperty = DependencyProperty.Register("MessageBoxStyle", typeof(MessageBoxStyle), typeof(MessageBoxControl), new FrameworkPropertyMetadata(default(MessageBoxStyle)));

        public static readonly DependencyProperty MainInstructionProperty = DependencyProperty.Register("MainInstruction", typeof(string), typeof(MessageBoxControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Null by default, which leaves the choice of template to the template that consumes it.
        /// </summary>
        public static readonly DependencyProperty DetailTemplateSelectorProperty = DependencyProperty.Register("DetailTemplateSelector", typeof(DataTemplateSelector), typeof(MessageBoxControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Without this override the control would take ContentControl's default style and ignore a
        /// theme style written for MessageBoxControl.
        /// </summary>
        static MessageBoxControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageBoxControl), new FrameworkPropertyMetadata(typeof(MessageBoxControl)));
        }

        public MessageBoxStyle MessageBoxStyle
        {
            get { return (MessageBoxStyle)GetValue(MessageBoxStyleProperty); }
            set { SetValue(MessageBoxStyleProperty, value); }
        }

        public string MainInstruction
        {
            get { return (string)GetValue(MainInstructionProperty); }
            set { SetValue(MainInstructionProperty, value); }
        }

        public DataTemplateSelector DetailTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(DetailTemplateSelectorProperty); }
            set { SetValue(DetailTemplateSelectorProperty, value); }
        }
    }
}
