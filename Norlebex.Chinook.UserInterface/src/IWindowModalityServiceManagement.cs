using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface
{
	/// <summary>
	/// Extends the modality service with the registration of windows which have a handle.
	/// </summary>
	public interface IWindowModalityServiceManagement : IWindowModalityService
	{
		/// <summary>
		/// Registers the given window.
		/// </summary>
		void RegisterWindow(IInteropWindow window);

		/// <summary>
		/// Unregisters the given window.
		/// </summary>
		void UnregisterWindow(IInteropWindow window);
	}
}
