/*
 * A DialogWindow specialised for message boxes. It adds MessageBoxStyle and MainInstruction as
 * dependency properties, and by default it centres on its owner, sizes to its content and starts
 * with a Cancel result. Most of the class is an explicit IWindow implementation that forwards each
 * event add and remove, property and method to the class's own member of the same name. As a
 * result, code that holds only an IWindow still reaches the real window members.
 */
using System;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface.Controls.Windows
{
    public class MessageBoxWindow : DialogWindow, IMessageBoxWindow
    {
        public MessageBoxWindow(Func<IWindow, IDisposable> showModalCallback) : base(showModalCallback)
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Result starts as Cancel, so a box closed without any button press reports Cancel
            // unless Result is set somewhere else.
            Result = DialogWindowResult.Cancel;
        }

        /// <summary>
        /// The default is the enum's default value, its zero member, until a style is set.
        /// </summary>
        public static readonly DependencyProperty MessageBoxStyleProperty = DependencyProperty.Register("MessageBoxStyle", typeof(Norlebex.TelviTro.Platform.Library.Presentation.Controls.MessageBoxStyle), typeof(MessageBoxWindow), new FrameworkPropertyMetadata(default(Norlebex.TelviTro.Platform.Library.Presentation.Controls.MessageBoxStyle)));
        public Norlebex.TelviTro.Platform.Library.Presentation.Controls.MessageBoxStyle MessageBoxStyle
        {
            get { return (Norlebex.TelviTro.Platform.Library.Presentation.Controls.MessageBoxStyle)GetValue(MessageBoxStyleProperty); }
            set { SetValue(MessageBoxStyleProperty, value); }
        }

        /// <summary>
        /// The metadata default is default(object), which is null and is a valid value for the
        /// string property.
        /// </summary>
        public static readonly DependencyProperty MainInstructionProperty = DependencyProperty.Register("MainInstruction", typeof(string), typeof(MessageBoxWindow), new FrameworkPropertyMetadata(default(object)));
        public string MainInstruction
        {
            get { return (string)GetValue(MainInstructionProperty); }
            set { SetValue(MainInstructionProperty, value); }
        }

        #region IWindow Implementation

        /// <summary>
        /// Handlers attached through IWindow are added to the class's own Closing event, so setting
        /// Cancel in them acts on this window.
        /// </summary>
        event System.ComponentModel.CancelEventHandler IWindow.Closing
        {
            add { Closing += value; }
            remove { Closing -= value; }
        }

        event EventHandler IWindow.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        event RoutedEventHandler IWindow.Loaded
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }

        event RoutedEventHandler IWindow.Unloaded
        {
            add { Unloaded += value; }
            remove { Unloaded -= value; }
        }

        event EventHandler IWindow.Activated
        {
            add { Activated += value; }
            remove { Activated -= value; }
        }

        /// <summary>
        /// Only some IWindow members are forwarded explicitly here; the language requires the
        /// others, such as Content, Title and Height, to be met by public members in the class
        /// hierarchy.
        /// </summary>
        SizeToContent IWindow.SizeToContent
        {
            get { return SizeToContent; }
            set { SizeToContent = value; }
        }

        void IWindow.Show()
        {
            Show();
        }

        System.Windows.Input.CommandBindingCollection IWindow.CommandBindings
        {
            get { return CommandBindings; }
        }

        void IWindow.Close()
        {
            Close();
        }

        bool IWindow.Activate()
        {
            return Activate();
        }

        double IWindow.MaxWidth
        {
            get { return MaxWidth; }
            set { MaxWidth = value; }
        }

        double  IWindow.MaxHeight
        {
            get { return MaxHeight; }
            set { MaxHeight = value; }
        }

        double IWindow.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        double IWindow.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        WindowStartupLocation IWindow.WindowStartupLocation
        {
            get { return WindowStartupLocation; }
            set { WindowStartupLocation = value; }
        }

        ResizeMode IWindow.ResizeMode
        {
            get { return ResizeMode; }
            set { ResizeMode = value; }
        }

        bool IWindow.ShowInTaskbar
        {
            get { return ShowInTaskbar; }
            set { ShowInTaskbar = value; }
        }

        #endregion
    }
}
