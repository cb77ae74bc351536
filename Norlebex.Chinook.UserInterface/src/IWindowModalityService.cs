using System;
using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface
{
	/// <summary>
	/// Interface which ensures uniform modality behavior within an application
    /// for all windows. This service is used internally by the <see cref="IWindow"/> types.
	/// </summary>
	public interface IWindowModalityService
	{
		/// <summary>
		/// Show window ModalMode.
		/// </summary>
		IDisposable ShowModal(IWindow window);
	}
}
