using System;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface
{
    /// <summary>
    /// Interface represents the owner service, which manages type safe owner windows.
    /// The service takes sure, that the owner of the last window is always owning the new opened window.
    /// For the owner service a window has to have a owner for navigating between the windows.
    /// </summary>
	public interface IWindowOwnerService
	{
	    /// <summary>
	    /// Updates the owner of the incomming window. The owner can be overwrite
	    /// if the incomming window isn't set or the incomming window is from the
	    /// same type like the current owner. In this case, the ownership of the incomming window 
	    /// is not routed through the WindowOwnerContext.
	    /// Otherwise, the parent window is set to the last window in the context for the
	    /// current context type.
	    /// </summary>
	    void UpdateOwner(IWindow window);

		/// <summary>
		/// This is an additional method, for changing the current context type window owner context.
        /// The OwnerWindow should always be the ownering window. Normally the Application.Current.MainWindow should be used
        /// as OwnerWindow.
		/// </summary>
		IDisposable ChangeOwnerWindow(Window ownerWindow);

	    /// <summary>
	    /// This is an additional method, for changing the current context type window owner context.
	    /// </summary>
        IDisposable ChangeOwnerWindow(IWindow ownerWindow);

		/// <summary>
        /// Returns the current active owner. The owner context will be type safe searched for the
		/// current context type. If no window is found null is returned.
		/// </summary>
		Window GetCurrentActiveOwner();
	}
}
