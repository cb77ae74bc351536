/*
 * Keeps a window shown modally for as long as this screen lives. The user cannot close it, because
 * its Closing event is cancelled until Dispose runs. Dispose then releases the modal handle and
 * closes the window from code. The dialog constructor shows the window itself through ShowModal
 * and sets a wait cursor for progress-indicator dialogs, which Dispose clears.
 */
using System;
using System.ComponentModel;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.Chinook.UserInterface.Common.Workflows
{
    public class ModalWindowWorkflowScreen : IWorkflowScreen, IDisposable
    {
        readonly IWindow _modalWindow;
        bool _closingByCode;
        IDisposable _closeDisposable;

        public ModalWindowWorkflowScreen(IDialogWindow dialogWindow)
            : this(dialogWindow, dialogWindow.ShowModal())
        {
            if (dialogWindow.DialogWindowStyle == DialogWindowStyle.ProgressIndicator)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }
        }

        public ModalWindowWorkflowScreen(IWindow modalWindow, IDisposable closeDisposable)
        {
            _modalWindow = Guard.ArgumentNotNull(modalWindow, "modalWindow");
            _closeDisposable = Guard.ArgumentNotNull(closeDisposable, "closeDisposable");

            _modalWindow.Closing += OnModalWindowClosing;
        }

        public void Dispose()
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
            // Set before the Close call below, so OnModalWindowClosing allows this close.
            _closingByCode = true;
            // A second Dispose throws here, because the handle is set to null after the first one.
            if (_closeDisposable == null) throw new InvalidOperationException("Screen not shown");
            _modalWindow.Closing -= OnModalWindowClosing;
            try
            {
                _closeDisposable.Dispose();
            }
            finally
            {
                _closeDisposable = null;
            }
            _modalWindow.Close();
        }

        void OnModalWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_closingByCode;
        }
    }
}
