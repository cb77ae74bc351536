using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.Chinook.UserInterface
{
	/// <summary>
	/// Shows a window modeless but disables its owner and all registered windows until the
	/// returned object is disposed, so the caller keeps running while the window acts modal.
	/// </summary>
	public class WindowModalityService : IWindowModalityServiceManagement
	{
		private static readonly List<IInteropWindow> RegisteredWindows = new List<IInteropWindow>();

		private readonly IWindowOwnerService _windowOwnerService;

		public WindowModalityService(IWindowOwnerService windowOwnerService)
		{
			_windowOwnerService = Guard.ArgumentNotNull(windowOwnerService, "windowOwnerService");
		}

		public IDisposable ShowModal(IWindow window)
		{
			Guard.ArgumentNotNull(window, "window");
			_windowOwnerService.UpdateOwner(window);

			var handles = new List<IntPtr>(RegisteredWindows.Select(w => w.Handle));
			var wpfWindow = window as Window;
			if (wpfWindow != null && wpfWindow.Owner != null)
			{
				handles.Add(new WindowInteropHelper(wpfWindow.Owner).Handle);
			}

			// Only windows enabled now are disabled, and only those are enabled again.
			var disabledHandles = handles.Where(h => h != IntPtr.Zero && SafeNativeMethods.IsWindowEnabled(h)).Distinct().ToList();
			foreach (var handle in disabledHandles)
			{
				SafeNativeMethods.EnableWindow(handle, false);
			}

			window.Show();

			return new DelegateDisposable(() =>
			{
				foreach (var handle in disabledHandles)
				{
					SafeNativeMethods.EnableWindow(handle, true);
				}
			});
		}

		public void RegisterWindow(IInteropWindow window)
		{
			Guard.ArgumentNotNull(window, "window");
			if (!RegisteredWindows.Contains(window))
			{
				RegisteredWindows.Add(window);
			}
		}

		public void UnregisterWindow(IInteropWindow window)
		{
			RegisteredWindows.Remove(window);
		}
	}
}
