using System;
using System.Windows;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface.Internal
{
	/// <summary>
	/// One owner window made current through IWindowOwnerService.ChangeOwnerWindow. Disposing it
	/// removes it from the service again, which makes the previous owner current.
	/// </summary>
	public class WindowOwnerContext : IDisposable
	{
		private readonly IWindowOwnerServiceInternal _windowOwnerService;
		private bool _disposed;

		public WindowOwnerContext(IWindowOwnerServiceInternal windowOwnerService, Window ownerWindow)
		{
			_windowOwnerService = Guard.ArgumentNotNull(windowOwnerService, "windowOwnerService");
			OwnerWindow = Guard.ArgumentNotNull(ownerWindow, "ownerWindow");
		}

		public Window OwnerWindow { get; private set; }

		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			_windowOwnerService.RemoveContext(this);
		}
	}
}
