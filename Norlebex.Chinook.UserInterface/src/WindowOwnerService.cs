using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.Chinook.UserInterface.Internal;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface
{
	/// <summary>
	/// Owner contexts are kept for the whole application, so every instance of the service sees
	/// the same current owner.
	/// </summary>
	public class WindowOwnerService : IWindowOwnerService, IWindowOwnerServiceInternal
	{
		private static readonly List<WindowOwnerContext> Contexts = new List<WindowOwnerContext>();

		/// <summary>
		/// A window that already has an owner keeps it. Otherwise it is owned by the current
		/// owner, unless that is the window itself.
		/// </summary>
		public void UpdateOwner(IWindow window)
		{
			var wpfWindow = window as Window;
			if (wpfWindow == null || wpfWindow.Owner != null)
			{
				return;
			}

			var owner = GetCurrentActiveOwner();
			if (owner != null && owner != wpfWindow && owner.IsLoaded)
			{
				wpfWindow.Owner = owner;
			}
		}

		public IDisposable ChangeOwnerWindow(Window ownerWindow)
		{
			var context = new WindowOwnerContext(this, ownerWindow);
			Contexts.Add(context);
			return context;
		}

		public IDisposable ChangeOwnerWindow(IWindow ownerWindow)
		{
			var window = ownerWindow as Window;
			if (window == null)
			{
				throw new ArgumentException("The owner has to be a WPF window.", "ownerWindow");
			}

			return ChangeOwnerWindow(window);
		}

		/// <summary>
		/// The owner of the latest context; without one the active window of the application, or
		/// its main window. Null when there is no application.
		/// </summary>
		public Window GetCurrentActiveOwner()
		{
			if (Contexts.Count > 0)
			{
				return Contexts[Contexts.Count - 1].OwnerWindow;
			}

			var application = Application.Current;
			if (application == null)
			{
				return null;
			}

			return application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
		}

		public void RemoveContext(WindowOwnerContext windowOwnerContext)
		{
			Guard.ArgumentNotNull(windowOwnerContext, "windowOwnerContext");
			Contexts.Remove(windowOwnerContext);
		}
	}
}
