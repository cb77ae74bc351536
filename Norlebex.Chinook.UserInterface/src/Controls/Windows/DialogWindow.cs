/*
 * A borderless dialog window (WindowStyle None) that adapts a WPF Window to IDialogWindow and
 * IWindow. Its explicit interface members forward every event, property and method to the matching
 * Window member. It adds IconAreaContent, which LogicalChildren yields after the base children,
 * plus ShowTitleBar and DialogWindowStyle for its template. The native handle is read lazily from
 * WindowInteropHelper and cached once it is non-zero. When the window loads with CenterOwner
 * startup location, it is positioned through WindowHelper.ManualCenterOwner.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface.Controls.Windows
{
    public class DialogWindow : DialogWindowBase, IDialogWindow
    {
        /// <summary>
        /// The metadata gives only a change callback, so the default is null.
        /// </summary>
        public static readonly DependencyProperty IconAreaContentProperty = DependencyProperty.Register("IconAreaContent",
            typeof(object),
            typeof(DialogWindow),
            new FrameworkPropertyMetadata(OnContentPropertyChanged));

        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(DialogWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty DialogWindowStyleProperty = DependencyProperty.Register("DialogWindowStyle",
            typeof(DialogWindowStyle),
            typeof(DialogWindow),
            new FrameworkPropertyMetadata(DialogWindowStyle.Default));

        /// <summary>
        /// Null until Handle is first read; afterwards it caches the handle WindowInteropHelper
        /// returned.
        /// </summary>
        private IntPtr? _handle;

        #region .ctor

        /// <summary>
        /// showModalCallback is only passed to the base class.
        /// </summary>
        public DialogWindow(Func<IWindow, IDisposable> showModalCallback)
            : base(showModalCallback)
        {
            //We want full layout control
            this.WindowStyle = WindowStyle.None;
            this.Loaded += OnLoaded;
        }

        #endregion

        #region IDialogWindow Members

        #region Implementation of IDialogWindow

        /// <summary>
        /// Gets or sets the icon area content.
        /// </summary>
        /// <value>The icon area content.</value>
        public object IconAreaContent
        {
            get
            {
                return ((object)(base.GetValue(DialogWindow.IconAreaContentProperty)));
            }
            set
            {
                base.SetValue(DialogWindow.IconAreaContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show title bar].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show title bar]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        /// <summary>
        /// Gets or sets the dialog window style.
        /// </summary>
        /// <value>The dialog window style.</value>
        public DialogWindowStyle DialogWindowStyle
        {
            get
            {
                return ((DialogWindowStyle)(base.GetValue(DialogWindow.DialogWindowStyleProperty)));
            }
            set
            {
                base.SetValue(DialogWindow.DialogWindowStyleProperty, value);
            }
        }

        #endregion

        #region Implementation of IInteropWindow

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>The handle.</value>
        public IntPtr Handle
        {
            get
            {
                // Read before the native window exists, WindowInteropHelper gives IntPtr.Zero, so
                // a cached zero is read again until the real handle is available.
                if (!_handle.HasValue || _handle.Value == IntPtr.Zero)
                {
                    _handle = new WindowInteropHelper(this).Handle;
                }

                // Can still be IntPtr.Zero if it is read before the native window exists.
                return _handle.Value;
            }
        }

        #endregion

        #endregion

        #region EventHandlers

        /// <summary>
        /// The check runs at load time, so a WindowStartupLocation set after construction but
        /// before loading is still honoured.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            //Center on the owner manually when WindowStartupLocation is CenterOwner
            if (this.WindowStartupLocation == WindowStartupLocation.CenterOwner)
            {
                WindowHelper.ManualCenterOwner(this);
            }
        }

        #endregion

        #region IWindow Members

        /// <summary>
        /// Handlers attached through IWindow go straight onto the Window's own events, and remove
        /// mirrors add, so detaching through either path works.
        /// </summary>
        event CancelEventHandler Common.Windows.IWindow.Closing
        {
            add { this.Closing += value; }
            remove { this.Closing -= value; }
        }

        event EventHandler Common.Windows.IWindow.Closed
        {
            add { this.Closed += value; }
            remove { this.Closed -= value; }
        }

        event RoutedEventHandler Common.Windows.IWindow.Loaded
        {
            add { this.Loaded += value; }
            remove { this.Loaded -= value; }
        }

        event RoutedEventHandler Common.Windows.IWindow.Unloaded
        {
            add { this.Unloaded += value; }
            remove { this.Unloaded -= value; }
        }

        event EventHandler Common.Windows.IWindow.Activated
        {
            add { this.Activated += value; }
            remove { this.Activated -= value; }
        }

        /// <summary>
        /// Explicit implementations like this one are reachable only through an IWindow reference
        /// and read or write the same Window property.
        /// </summary>
        SizeToContent Common.Windows.IWindow.SizeToContent
        {
            get { return base.SizeToContent; }
            set { base.SizeToContent = value; }
        }

        /// <summary>
        /// Opens the window without waiting for it to close.
        /// </summary>
        void Common.Windows.IWindow.Show()
        {
            base.Show();
        }

        CommandBindingCollection Common.Windows.IWindow.CommandBindings
        {
            get { return base.CommandBindings; }
        }

        void Common.Windows.IWindow.Close()
        {
            base.Close();
        }

        /// <summary>
        /// Returns Window.Activate's result, which reports whether the window was activated.
        /// </summary>
        bool Common.Windows.IWindow.Activate()
        {
            return (this.Activate());
        }

        double Common.Windows.IWindow.MaxWidth
        {
            get { return base.MaxWidth; }
            set { base.MaxWidth = value; }
        }

        double Common.Windows.IWindow.MaxHeight
        {
            get { return base.MaxHeight; }
            set { base.MaxHeight = value; }
        }

        double Common.Windows.IWindow.Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        double Common.Windows.IWindow.Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        WindowStartupLocation Common.Windows.IWindow.WindowStartupLocation
        {
            get { return base.WindowStartupLocation; }
            set { base.WindowStartupLocation = value; }
        }

        ResizeMode Common.Windows.IWindow.ResizeMode
        {
            get { return base.ResizeMode; }
            set { base.ResizeMode = value; }
        }

        bool Common.Windows.IWindow.ShowInTaskbar
        {
            get { return base.ShowInTaskbar; }
            set { base.ShowInTaskbar = value; }
        }


        #endregion

        /// <summary>
        /// Same pattern as the header handling: base children first, then IconAreaContent when it
        /// is not null.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                IEnumerator baseEnumerator = GetLogicalChildren();
                if (baseEnumerator != null)
                {
                    while (baseEnumerator.MoveNext())
                    {
                        yield return baseEnumerator.Current;
                    }
                }

                if (IconAreaContent != null)
                {
                    yield return IconAreaContent;
                }
            }
        }

        /// <summary>
        /// Base access is kept out of the iterator body, because reading base members inside an
        /// iterator gives unverifiable code.
        /// </summary>
        private IEnumerator GetLogicalChildren()
        {
            return base.LogicalChildren;
        }
    }
}
