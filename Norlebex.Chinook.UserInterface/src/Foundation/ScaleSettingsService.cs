/*
 * Exposes the scale factors kept on the application's main window and copies them onto other
 * elements. The constructor subscribes to the helper's two static change events. On each change
 * the settings object raises property changes for both factors, and then this service raises
 * SettingsUpdated. The settings object stores nothing itself: every read of a factor goes back to
 * the main window, and falls back to the helper's default when there is no application or no main
 * window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Norlebex.General.Core;
using Norlebex.TelviTro.Platform.Library.Presentation.Helper;

namespace Norlebex.Chinook.UserInterface.Foundation
{
    /// <summary>
    /// Reads the scale factors the per-monitor scaler stores on the application's main window and
    /// hands them on to other windows.
    /// </summary>
    public class ScaleSettingsService : IScaleSettingsService
    {
        private readonly ScaleSettings _settings = new ScaleSettings();

        public ScaleSettingsService()
        {
            // Both events lead to the same refresh, because listeners re-read both factors no
            // matter which one changed.
            ScaleFactorHelper.ScaleFactorChanged += (s, e) => OnFactorsChanged();
            ScaleFactorHelper.MonitorScaleFactorChanged += (s, e) => OnFactorsChanged();
        }

        public IScaleSettings Settings
        {
            get { return _settings; }
        }

        public event EventHandler SettingsUpdated;

        /// <summary>
        /// Gives the element the current scale factor; with handleMonitorScaling also the monitor
        /// factor and the matching layout transform.
        /// </summary>
        public void InitializeWindow(FrameworkElement frameworkElement, bool handleMonitorScaling)
        {
            Guard.ArgumentNotNull(frameworkElement, "frameworkElement");
            ScaleFactorHelper.SetScaleFactor(frameworkElement, _settings.ScaleFactor);
            if (handleMonitorScaling)
            {
                ScaleFactorHelper.SetMonitorScaleFactor(frameworkElement, _settings.MonitorScaleFactor);
                // The monitor factor scales both axes, so with a factor of 1.5 an element laid out
                // at 200 by 100 renders at 300 by 150.
                ScaleFactorHelper.SetLayoutTransform(frameworkElement, new ScaleTransform(_settings.MonitorScaleFactor, _settings.MonitorScaleFactor));
            }
        }

        public Size ScaleSize(Size size)
        {
            // Only the general scale factor is applied, not the monitor factor: with a factor of
            // 1.25, a size of 800 by 600 becomes 1000 by 750.
            return new Size(size.Width * _settings.ScaleFactor, size.Height * _settings.ScaleFactor);
        }

        private void OnFactorsChanged()
        {
            _settings.Refresh();
            SettingsUpdated.Notify(this, EventArgs.Empty);
        }

        private class ScaleSettings : IScaleSettings
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public double ScaleFactor
            {
                get
                {
                    var mainWindow = MainWindow;
                    return mainWindow == null ? ScaleFactorHelper.DefaultScaleFactor : ScaleFactorHelper.GetScaleFactor(mainWindow);
                }
            }

            public double MonitorScaleFactor
            {
                get
                {
                    var mainWindow = MainWindow;
                    return mainWindow == null ? ScaleFactorHelper.DefaultScaleFactor : ScaleFactorHelper.GetMonitorScaleFactor(mainWindow);
                }
            }

            private static Window MainWindow
            {
                get { return Application.Current == null ? null : Application.Current.MainWindow; }
            }

            public void Refresh()
            {
                PropertyChanged.Notify(this, "ScaleFactor");
                PropertyChanged.Notify(this, "MonitorScaleFactor");
            }
        }
    }
}
