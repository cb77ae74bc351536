/*
 * Creates dialog and message box windows through the injected factory and hooks each one's Loaded
 * and Unloaded events to virtual methods that derived services override. Each event handler
 * detaches itself before calling its hook, so for a given window the load hook and the unload hook
 * run once each. Windows that do not come from the two create methods are never hooked.
 */
using System;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface
{
    /// <summary>Reference implementation of <see cref="IDialogWindowService"/>.</summary>
    public abstract class DialogWindowServiceBase : IDialogWindowService
    {
        private readonly IDialogWindowServiceWindowFactory _windowFactory;

        protected DialogWindowServiceBase(IDialogWindowServiceWindowFactory windowFactory)
        {
            _windowFactory = Guard.ArgumentNotNull(windowFactory, nameof(windowFactory));
        }

        /// <summary>Creates a new dialog window instance.</summary>
        /// <remarks>
        /// The dialog window can be used as a window for a <see cref="IDialogController"/>.
        /// </remarks>
        public IDialogWindow CreateDialogWindow()
        {
            var window = _windowFactory.CreateDialogWindow();
            RegisterWindow(window);
            return window;
        }

        public IMessageBoxWindow CreateMessageBoxWindow()
        {
            var window = _windowFactory.CreateMessageBoxWindow();
            RegisterWindow(window);
            return window;
        }

        protected virtual void RegisterWindow(IDialogWindow window)
        {
            // Registration happens inside the create methods, before the window is returned, so
            // both events are attached before the caller can show the window and no load is
            // missed.
            window.Loaded += OnWindowLoaded;
            window.Unloaded += OnWindowUnloaded;
        }

        protected virtual void OnWindowUnloaded(IDialogWindow dialogWindow)
        {
        }

        protected virtual void OnWindowLoaded(IDialogWindow dialogWindow)
        {
        }

        /// <summary>
        /// These handlers differ from the hooks only in their signature. They cast the sender to
        /// IDialogWindow, which holds because only registered windows raise them.
        /// </summary>
        private void OnWindowLoaded(object sender, EventArgs args)
        {
            ((IDialogWindow)sender).Loaded -= OnWindowLoaded;
            OnWindowLoaded((IDialogWindow)sender);
        }

        private void OnWindowUnloaded(object sender, EventArgs args)
        {
            ((IDialogWindow)sender).Unloaded -= OnWindowUnloaded;
            OnWindowUnloaded((IDialogWindow)sender);
        }
    }
}
