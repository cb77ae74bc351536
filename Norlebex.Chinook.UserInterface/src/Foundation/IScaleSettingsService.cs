using System;
using System.Windows;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.Chinook.UserInterface.Foundation
{
    /// <summary>
    /// Interface which provides all settings which are important for scaling to get natural size matching with 100% own scaling.
    /// </summary>
	public interface IScaleSettingsService
	{
        /// <summary>
        /// Initializes the FrameworkElement for support of scaling. If nothing should be changed the hWnd of the FrameworkElement is unknown to use it with 
        /// DPIAwareness.SetWindowDPIAwareness().
        /// </summary>
        /// <param name="frameworkElement">The FrameworkElement which has to be initialized.</param>
        /// <param name="handleMonitorScaling">Determines if the given FrameworkElement should use the value of IScaleSettingsService.MonitorScaleFactor for MANGO specific layout template or not. 
        /// If handleMonitorScaling is false, it is not possible to reset DataContext. An InvalidOperationException will be thrown.</param>
        void InitializeWindow(FrameworkElement frameworkElement, bool handleMonitorScaling);

        /// <summary>
        /// Gets an interface to get information about the scale settings.
        /// </summary>
        IScaleSettings Settings { get; }
        
        /// <summary>
		/// Event to inform parent class the there is an update in the info
		/// </summary>
		event EventHandler SettingsUpdated;

        /// <summary>
        /// Calculates the size of the given size regarding to the current scale factor in use.
        /// </summary>
        Size ScaleSize(Size size);
	}
}
