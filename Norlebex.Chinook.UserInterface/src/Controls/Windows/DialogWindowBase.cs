/*
 * Implements an abstract borderless dialog window with up to three footer buttons whose meaning
 * depends on the DialogWindowButtons layout. Each button is bound to a default command that turns
 * the click into a DialogWindowResult. OnButtonClick raises a private ButtonClicked event and,
 * when CloseOnDialogButtonClick is true, stores the result and closes the window. ShowDialog reads
 * the stored result and falls back to a layout-specific default when the window closed without
 * one. WaitForButtonClick instead runs a nested dispatcher frame until a button is clicked or the
 * window closes, and the IWindow members forward to the matching Window members.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Windows;

namespace Norlebex.Chinook.UserInterface.Controls.Windows
{
    public abstract class DialogWindowBase : ChromeWindow, IDialogWindowBase, IWindow
    {
        /// <summary>
        /// Per-call state for WaitForButtonClick: it records the clicked result and ends the pushed
        /// dispatcher frame, so the nested message loop returns to its caller.
        /// </summary>
        private class WaitContext
        {
            private readonly DispatcherFrame _dispatcherFrame;

            public WaitContext(DispatcherFrame dispatcherFrame)
            {
                _dispatcherFrame = dispatcherFrame;
            }

            /// <summary>
            /// Stores the result before setting Continue to false. OnButtonClick raises
            /// ButtonClicked before it closes the window, so the result is already recorded when
            /// Closed also ends the frame.
            /// </summary>
            public void ButtonClicked(object sender, EventArgs<DialogWindowResult> e)
            {
                LastResult = e.Data;
                _dispatcherFrame.Continue = false;
            }

            /// <summary>
            /// Ends the frame without touching LastResult, so a window closed without a button
            /// click leaves LastResult at the default value of DialogWindowResult.
            /// </summary>
            public void Closed(object sender, System.EventArgs e)
            {
                _dispatcherFrame.Continue = false;
            }

            public DialogWindowResult LastResult { get; private set; }
        }

        /// <summary>
        /// Lets any element inside the window close it with a chosen result. The command parameter
        /// must be a DialogWindowResult, because Executed casts it directly.
        /// </summary>
        public static readonly RoutedCommand CloseWithResultCommand = new RoutedCommand("CloseWithResult", typeof(DialogWindowBase));

        /// <summary>
        /// Defaults to true. Not read by the code here; it is only exposed for the window's
        /// template or bindings.
        /// </summary>
        public static readonly DependencyProperty HasCloseButtonProperty = DependencyProperty.Register("HasCloseButton", typeof(bool), typeof(DialogWindowBase), new PropertyMetadata(true));

        public bool HasCloseButton
        {
            get { return (bool)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }

        /// <summary>
        /// Defaults to true. When false, button clicks only raise ButtonClicked and leave the
        /// window open, which lets WaitForButtonClick collect several results from one open window.
        /// </summary>
        public static readonly DependencyProperty CloseOnDialogButtonClickProperty = DependencyProperty.Register("CloseOnDialogButtonClick", typeof(bool), typeof(DialogWindowBase), new PropertyMetadata(true));

        public bool CloseOnDialogButtonClick
        {
            get { return (bool)GetValue(CloseOnDialogButtonClickProperty); }
            set { SetValue(CloseOnDialogButtonClickProperty, value); }
        }

        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(DialogWindowBase), new PropertyMetadata(null));
        
        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public DataTemplate FooterTemplate
        {
            get { return (DataTemplate)GetValue(FooterTemplateProperty); }
            set { SetValue(FooterTemplateProperty, value); }
        }

        /// <summary>
        /// Defaults to Custom, where the three buttons report Button1, Button2 and Button3.
        /// Changing the layout reruns SetUpButtonCommandBindings through
        /// OnDialogWindowButtonsChanged.
        /// </summary>
        public static readonly DependencyProperty DialogWindowButtonsProperty = DependencyProperty.Register("DialogWindowButtons", typeof(DialogWindowButtons), typeof(DialogWindowBase), new FrameworkPropertyMetadata(DialogWindowButtons.Custom 
            , OnDialogWindowButtonsChanged));

        public DialogWindowButtons DialogWindowButtons
        {
            get { return (DialogWindowButtons)GetValue(DialogWindowButtonsProperty); }
            set { SetValue(DialogWindowButtonsProperty, value); }
        }

        private static void OnDialogWindowButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as DialogWindowBase;
            if (dialog != null)
            {
                dialog.SetUpButtonCommandBindings();
            }
        }

        public static readonly DependencyProperty Button1StyleProperty = DependencyProperty.Register("Button1Style", typeof(Style), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public Style Button1Style
        {
            get { return (Style)GetValue(Button1StyleProperty); }
            set { SetValue(Button1StyleProperty, value); }
        }

        public static readonly DependencyProperty Button2StyleProperty = DependencyProperty.Register("Button2Style", typeof(Style), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public Style Button2Style
        {
            get { return (Style)GetValue(Button2StyleProperty); }
            set { SetValue(Button2StyleProperty, value); }
        }

        public static readonly DependencyProperty Button3StyleProperty = DependencyProperty.Register("Button3Style", typeof(Style), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public Style Button3Style
        {
            get { return (Style)GetValue(Button3StyleProperty); }
            set { SetValue(Button3StyleProperty, value); }
        }

        /// <summary>
        /// The three button automation ids default to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty Button1AutomationIdProperty = DependencyProperty.Register("Button1AutomationId", typeof(string), typeof(DialogWindowBase), new FrameworkPropertyMetadata(string.Empty));
       
        public string Button1AutomationId
        {
            get { return (string)GetValue(Button1AutomationIdProperty); }
            set { SetValue(Button1AutomationIdProperty, value); }
        }

        public static readonly DependencyProperty Button2AutomationIdProperty = DependencyProperty.Register("Button2AutomationId", typeof(string), typeof(DialogWindowBase), new FrameworkPropertyMetadata(string.Empty));
        
        public string Button2AutomationId
        {
            get { return (string)GetValue(Button2AutomationIdProperty); }
            set { SetValue(Button2AutomationIdProperty, value); }
        }
        
        public static readonly DependencyProperty Button3AutomationIdProperty = DependencyProperty.Register("Button3AutomationId", typeof(string), typeof(DialogWindowBase), new FrameworkPropertyMetadata(string.Empty));

        public string Button3AutomationId
        {
            get { return (string)GetValue(Button3AutomationIdProperty); }
            set { SetValue(Button3AutomationIdProperty, value); }
        }

        /// <summary>
        /// Wraps the attached AutomationProperties.AutomationId on the window itself, so it is
        /// separate from the per-button ids above.
        /// </summary>
        public object AutomationId
        {
            get { return GetValue(AutomationProperties.AutomationIdProperty); }
            set { SetValue(AutomationProperties.AutomationIdProperty, value); }
        }

        public static readonly DependencyProperty Button1ContentProperty = DependencyProperty.Register("Button1Content", typeof(object), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public object Button1Content
        {
            get { return GetValue(Button1ContentProperty); }
            set { SetValue(Button1ContentProperty, value); }
        }

        public static readonly DependencyProperty Button2ContentProperty = DependencyProperty.Register("Button2Content", typeof(object), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public object Button2Content
        {
            get { return GetValue(Button2ContentProperty); }
            set { SetValue(Button2ContentProperty, value); }
        }

        public static readonly DependencyProperty Button3ContentProperty = DependencyProperty.Register("Button3Content", typeof(object), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public object Button3Content
        {
            get { return GetValue(Button3ContentProperty); }
            set { SetValue(Button3ContentProperty, value); }
        }

        /// <summary>
        /// Filled with the default commands by SetUpButtonCommandBindings. A value set by a caller
        /// is replaced whenever DialogWindowButtons changes.
        /// </summary>
        public static readonly DependencyProperty Button1CommandProperty = DependencyProperty.Register("Button1Command", typeof(ICommand<object>), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public ICommand<object> Button1Command
        {
            get { return (ICommand<object>)GetValue(Button1CommandProperty); }
            set { SetValue(Button1CommandProperty, value); }
        }

        public static readonly DependencyProperty Button2CommandProperty = DependencyProperty.Register("Button2Command", typeof(ICommand<object>), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public ICommand<object> Button2Command
        {
            get { return (ICommand<object>)GetValue(Button2CommandProperty); }
            set { SetValue(Button2CommandProperty, value); }
        }

        public static readonly DependencyProperty Button3CommandProperty = DependencyProperty.Register("Button3Command", typeof(ICommand<object>), typeof(DialogWindowBase), new FrameworkPropertyMetadata());

        public ICommand<object> Button3Command
        {
            get { return (ICommand<object>)GetValue(Button3CommandProperty); }
            set { SetValue(Button3CommandProperty, value); }
        }

        /// <summary>
        /// Enabled flags default to true. The change callback raises CanExecuteChanged on the
        /// matching default command, so bound buttons query CanButtonNClick again. Without it, a
        /// disabled button would stay clickable until something else prompted a requery.
        /// </summary>
        public static readonly DependencyProperty IsButton1EnabledProperty = DependencyProperty.Register("IsButton1Enabled", typeof(bool), typeof(DialogWindowBase), new PropertyMetadata(true,
            (d, e) => ((DialogWindowBase)d)._defaultButton1Command.RaiseCanExecuteChanged()));

        public bool IsButton1Enabled
        {
            get { return (bool)GetValue(IsButton1EnabledProperty); }
            set { SetValue(IsButton1EnabledProperty, value); }
        }

        public static readonly DependencyProperty IsButton2EnabledProperty = DependencyProperty.Register("IsButton2Enabled", typeof(bool), typeof(DialogWindowBase), new PropertyMetadata(true,
            (d, e) => ((DialogWindowBase)d)._defaultButton2Command.RaiseCanExecuteChanged()));

        public bool IsButton2Enabled
        {
            get { return (bool)GetValue(IsButton2EnabledProperty); }
            set { SetValue(IsButton2EnabledProperty, value); }
        }

        public static readonly DependencyProperty IsButton3EnabledProperty = DependencyProperty.Register("IsButton3Enabled", typeof(bool), typeof(DialogWindowBase), new PropertyMetadata(true,
            (d, e) => ((DialogWindowBase)d)._defaultButton3Command.RaiseCanExecuteChanged()));

        public bool IsButton3Enabled
        {
            get { return (bool)GetValue(IsButton3EnabledProperty); }
            set { SetValue(IsButton3EnabledProperty, value); }
        }

        public static readonly DependencyProperty Button1DockProperty = DependencyProperty.Register("Button1Dock", typeof(Dock), typeof(DialogWindowBase), new FrameworkPropertyMetadata(Dock.Right));

        public Dock Button1Dock
        {
            get { return (Dock)GetValue(Button1DockProperty); }
            set { SetValue(Button1DockProperty, value); }
        }

        public static readonly DependencyProperty Button2DockProperty = DependencyProperty.Register("Button2Dock", typeof(Dock), typeof(DialogWindowBase), new FrameworkPropertyMetadata(Dock.Right));
        
        public Dock Button2Dock
        {
            get { return (Dock)GetValue(Button2DockProperty); }
            set { SetValue(Button2DockProperty, value); }
        }

        public static readonly DependencyProperty Button3DockProperty = DependencyProperty.Register("Button3Dock", typeof(Dock), typeof(DialogWindowBase), new FrameworkPropertyMetadata(Dock.Right));

        public Dock Button3Dock
        {
            get { return (Dock)GetValue(Button3DockProperty); }
            set { SetValue(Button3DockProperty, value); }
        }

        /// <summary>
        /// Content added as an extra logical child: OnContentPropertyChanged updates the logical
        /// tree, and LogicalChildren reports the value.
        /// </summary>
        public static readonly DependencyProperty CustomHeaderContentProperty = DependencyProperty.Register("CustomHeaderContent", typeof(Object), typeof(DialogWindowBase), new FrameworkPropertyMetadata(OnContentPropertyChanged));

        public object CustomHeaderContent
        {
            get { return GetValue(CustomHeaderContentProperty); }
            set { SetValue(CustomHeaderContentProperty, value); }
        }

        /// <summary>
        /// Created once in the constructor and never replaced, so the IsButtonNEnabled callbacks
        /// can always reach them.
        /// </summary>
        private readonly Command _defaultButton1Command;
        private readonly Command _defaultButton2Command;
        private readonly Command _defaultButton3Command;

        /// <summary>
        /// Holds whatever Close(object), Result or a button click stored; null means no result yet.
        /// Kept as object so ShowDialog&lt;TResult&gt; can return non-enum results.
        /// </summary>
        private object _result;
        /// <summary>
        /// Supplied by the derived class; ShowModal hands the window to it and returns whatever it
        /// gives back.
        /// </summary>
        private readonly Func<IWindow, IDisposable> _showModalCallback;    

        /// <summary>
        /// Private; WaitContext is its only subscriber, attached for the length of
        /// WaitForButtonClick.
        /// </summary>
        private event EventHandler<EventArgs<DialogWindowResult>> ButtonClicked;

        /// <summary>
        /// The order matters: the commands must exist before SetUpButtonCommandBindings assigns
        /// them to the Button1–3 command properties.
        /// </summary>
        protected DialogWindowBase(Func<IWindow, IDisposable> showModalCallback)
        {
            _showModalCallback = Guard.ArgumentNotNull(showModalCallback, "showModalCallback");
            
            // Turns off the system title bar and border and keeps the dialog out of the taskbar.
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;

            _defaultButton1Command = new Command(Button1Click, CanButton1Click);
            _defaultButton2Command = new Command(Button2Click, CanButton2Click);
            _defaultButton3Command = new Command(Button3Click, CanButton3Click);

            SetUpButtonCommandBindings();
        }

        /// <summary>
        /// Blocks until the window closes. The object returned by EnsureOwnerDisabled is disposed
        /// only after base.ShowDialog returns.
        /// </summary>
        public DialogWindowResult ShowDialog()
        {
            using (this.EnsureOwnerDisabled())
            {
                base.ShowDialog();

                // No result means the window closed without a button or CloseWithResultCommand,
                // for example from code calling Close(). The layout then picks the least
                // committing answer: OkCancel gives Cancel, YesNo gives No, and RightLeft gives
                // Left. Ok gives Ok because it is the only choice. Custom and ContinueRetryCancel
                // fall to None.
                if (_result == null)
                {
                    switch (DialogWindowButtons)
                    {
                        case DialogWindowButtons.OkCancel:
                        case DialogWindowButtons.RetryCancel:
                        case DialogWindowButtons.Cancel:
                        case DialogWindowButtons.YesNoCancel:
                        case DialogWindowButtons.RightLeftCancel:
                            return DialogWindowResult.Cancel;
                        case DialogWindowButtons.Ok:
                            return DialogWindowResult.Ok;
                        case DialogWindowButtons.YesNo:
                            return DialogWindowResult.No;
                        case DialogWindowButtons.RightLeft:
                            return DialogWindowResult.Left;
                        default:
                            return DialogWindowResult.None;
                    }
                }
                // Casts whatever was stored, so a value of another type passed to Close(object) or
                // Result makes this cast throw.
                return (DialogWindowResult)_result;
            }
        }

        /// <summary>
        /// Runs a nested message loop on the caller's thread via Dispatcher.PushFrame. The window
        /// stays responsive while the call waits for either a button click or the window closing.
        /// The handlers are detached once the frame ends, so later clicks do not reach this
        /// finished context.
        /// </summary>
        public DialogWindowResult WaitForButtonClick(DispatcherFrame dispatcherFrame)
        {
            var context = new WaitContext(dispatcherFrame);

            ButtonClicked += context.ButtonClicked;
            Closed += context.Closed;

            // Returns only when WaitContext sets dispatcherFrame.Continue to false, or when
            // something else ends the frame.
            Dispatcher.PushFrame(dispatcherFrame);

            Closed -= context.Closed;
            ButtonClicked -= context.ButtonClicked;
            
            return context.LastResult;
        }

        public IDisposable ShowModal()
        {
            return _showModalCallback.Invoke(this);
        }

        /// <summary>
        /// Returns the stored result without any layout fallback. If nothing was stored, null is
        /// cast to TResult, which yields null for reference types and throws for non-nullable value
        /// types.
        /// </summary>
        public TResult ShowDialog<TResult>()
        {
            using (this.EnsureOwnerDisabled())
            {
                base.ShowDialog();
                return (TResult)_result;
            }
        }

        /// <summary>
        /// Stores the result first, so ShowDialog can read it once base.ShowDialog returns after
        /// Close.
        /// </summary>
        public void Close(object result)
        {
            _result = result;
            Close();
        }

        public object Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
            }
        }

        /// <summary>
        /// The explicit IWindow min-size members go through the GetMinWidth/SetMinWidth and
        /// GetMinHeight/SetMinHeight helpers rather than the Window properties directly.
        /// </summary>
        double IWindow.MinWidth
        {
            get { return this.GetMinWidth(); }
            set { this.SetMinWidth(value); }
        }

        double IWindow.MinHeight
        {
            get { return this.GetMinHeight(); }
            set { this.SetMinHeight(value); }
        }

        #region Overrides

        /// <summary>
        /// Lists the base logical children followed by CustomHeaderContent. Together with
        /// OnContentPropertyChanged, this keeps header content in the window's logical tree.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                var baseEnumerator = GetLogicalChildren();
                // Handles a null base enumerator by yielding only the header content.
                if (baseEnumerator != null)
                {
                    while (baseEnumerator.MoveNext())
                    {
                        yield return baseEnumerator.Current;
                    }
                }
                
                if (CustomHeaderContent != null)
                {
                    yield return CustomHeaderContent;
                }
            }
        }
        
        /// <summary>
        /// Acts only when the sender is a DialogWindow; other senders are ignored. It detaches the
        /// old value before attaching the new one, so replacing the header moves the logical child
        /// rather than leaving two.
        /// </summary>
        protected static void OnContentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var window = sender as DialogWindow;

            if (window != null)
            {
                if (e.OldValue != null)
                {
                    window.RemoveLogicalChild(e.OldValue);
                }

                if (e.NewValue != null)
                {
                    window.AddLogicalChild(e.NewValue);
                }
            }
        }
        #endregion

        #region Private methods
        
        /// <summary>
        /// Gives the iterator in LogicalChildren access to the base implementation.
        /// </summary>
        private IEnumerator GetLogicalChildren()
        {
            return base.LogicalChildren;
        }
        /// <summary>
        /// Raises ButtonClicked before the optional Close. A WaitForButtonClick caller therefore
        /// receives the result even when the window closes right after. A derived class that
        /// overrides this without calling it loses both steps.
        /// </summary>
        protected virtual void OnButtonClick(DialogWindowResult result)
        {
            ButtonClicked.Notify(this, new EventArgs<DialogWindowResult>(result));
            if (CloseOnDialogButtonClick)
            {
                Close(result);
            }
        }
        
        /// <summary>
        /// Button 1 is the affirmative or first choice. RetryCancel maps it to Retry and
        /// ContinueRetryCancel to Continue. For example, with YesNoCancel a click reports Yes;
        /// Cancel reports Cancel.
        /// </summary>
        private void Button1Click(object obj)
        {
            switch (DialogWindowButtons)
            {
                case DialogWindowButtons.Ok:
                case DialogWindowButtons.OkCancel:
                    OnButtonClick(DialogWindowResult.Ok);
                    break;
                case DialogWindowButtons.YesNo:
                case DialogWindowButtons.YesNoCancel:
                    OnButtonClick(DialogWindowResult.Yes);
                    break;
                case DialogWindowButtons.RetryCancel:
                    OnButtonClick(DialogWindowResult.Retry);
                    break;
                case DialogWindowButtons.Cancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.ContinueRetryCancel:
                    OnButtonClick(DialogWindowResult.Continue);
                    break;
                case DialogWindowButtons.RightLeft:
                case DialogWindowButtons.RightLeftCancel:
                    OnButtonClick(DialogWindowResult.Right);
                    break;
                case DialogWindowButtons.Custom:
                    OnButtonClick(DialogWindowResult.Button1);
                    break;
            }
        }

        private bool CanButton1Click(object arg)
        {
            return IsButton1Enabled;
        }

        /// <summary>
        /// Button 2 is the second choice. Ok and Cancel have no case here, so a click in those
        /// layouts does nothing. With ContinueRetryCancel it reports Retry.
        /// </summary>
        private void Button2Click(object obj)
        {
            switch (DialogWindowButtons)
            {
                case DialogWindowButtons.OkCancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.YesNo:
                case DialogWindowButtons.YesNoCancel:
                    OnButtonClick(DialogWindowResult.No);
                    break;
                case DialogWindowButtons.RetryCancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.ContinueRetryCancel:
                    OnButtonClick(DialogWindowResult.Retry);
                    break;
                case DialogWindowButtons.RightLeft:
                case DialogWindowButtons.RightLeftCancel:
                    OnButtonClick(DialogWindowResult.Left);
                    break;
                case DialogWindowButtons.Custom:
                    OnButtonClick(DialogWindowResult.Button2);
                    break;
            }
        }

        private bool CanButton2Click(object arg)
        {
            return IsButton2Enabled;
        }

        /// <summary>
        /// Button 3 reports Cancel in the three-button layouts and Button3 in Custom. Every other
        /// layout ignores it.
        /// </summary>
        private void Button3Click(object obj)
        {
            switch (DialogWindowButtons)
            {
                case DialogWindowButtons.YesNoCancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.ContinueRetryCancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.RightLeftCancel:
                    OnButtonClick(DialogWindowResult.Cancel);
                    break;
                case DialogWindowButtons.Custom:
                    OnButtonClick(DialogWindowResult.Button3);
                    break;
            }
        }

        private bool CanButton3Click(object arg)
        {
            return IsButton3Enabled;
        }

        /// <summary>
        /// Runs from the constructor and again on every DialogWindowButtons change. Each run resets
        /// the three button commands to the defaults and adds another CloseWithResultCommand
        /// binding to CommandBindings.
        /// </summary>
        private void SetUpButtonCommandBindings()
        {
            // Apply new commands
            Button1Command = _defaultButton1Command;
            Button2Command = _defaultButton2Command;
            Button3Command = _defaultButton3Command;

            // Add a command binding that closes and passes a result to the dialog window result
            CommandBindings.Add(new CommandBinding(CloseWithResultCommand, Executed));
        }
 
        /// <summary>
        /// Unboxes the command parameter straight to DialogWindowResult, so a null or differently
        /// typed parameter throws. A valid one goes through OnButtonClick exactly like a button
        /// click.
        /// </summary>
        private void Executed(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            OnButtonClick((DialogWindowResult) executedRoutedEventArgs.Parameter);
        }

        /// <summary>
        /// The explicit IWindow events and properties below forward to the same-named Window
        /// members, so callers holding only an IWindow get the normal window behaviour.
        /// </summary>
        event System.ComponentModel.CancelEventHandler IWindow.Closing
        {
            add { Closing += value; }
            remove { Closing -= value; }
        }

        event System.EventHandler IWindow.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        event System.Windows.RoutedEventHandler IWindow.Loaded
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }

        event System.Windows.RoutedEventHandler IWindow.Unloaded
        {
            add { Unloaded += value; }
            remove { Unloaded -= value; }
        }

        event System.EventHandler IWindow.Activated
        {
            add { Activated += value; }
            remove { Activated -= value; }
        }

        SizeToContent IWindow.SizeToContent
        {
            get { return SizeToContent; }
            set { SizeToContent = value; }
        }

        /// <summary>
        /// Show opens the window without blocking, so neither ShowDialog fallback applies here.
        /// </summary>
        void IWindow.Show()
        {
            Show();
        }

        CommandBindingCollection IWindow.CommandBindings
        {
            get { return CommandBindings; }
        }

        /// <summary>
        /// Plain Close leaves any stored result unchanged, so ShowDialog falls back to the layout
        /// default only when nothing was stored before.
        /// </summary>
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

        double IWindow.MaxHeight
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
