using System.ComponentModel;
namespace Norlebex.Chinook.UserInterface.Foundation
{
    /// <summary>
    /// Provides all settings which are important for scaling to get natural size matching with 100% own scaling.
    /// </summary>
	public interface IScaleSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current scale factor. Keep in mind that it could differ from monitorScale.
        /// </summary>
        double ScaleFactor { get; }
        
        /// <summary>
        /// Gets the current scale factor of the monitor. Keep in mind that it could differ from scale.
        /// </summary>
        /// <remarks>
        /// If your view supports DPI awareness, scale and monitorScale will be the same, as its awareness is per
        /// monitor. If your view is SystemDPI aware, scale and moniotorScale could differ if the user moves your
        /// view from one monitor to another that has a different scaling factor.
        /// </remarks>
        double MonitorScaleFactor { get; }
    }
}
