/*
 * Builds the application's one shell window and wires its lifetime hooks. CreateShellWindow
 * resolves the shell view, wraps it in a borderless window titled from the environment, and
 * attaches the closing handler and the translation settings. The stored window makes any later
 * call throw, even after the first window has closed. Per-monitor DPI scaling is attached in
 * OnSourceInitialized, once the native handle exists, and released when the window closes.
 */
using System;
using System.Windows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views;
using Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling;
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Interop;
using Norlebex.General.Presentation.Localization;
using Norlebex.General.Presentation.Windows;
using IContainer = Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure.IContainer;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    /// <summary>
    /// Builds the single shell window. A second CreateShellWindow call throws.
    /// </summary>
    public class WindowFactory
    {
        /// <summary>
        /// All four dependencies are required, so a null one throws before any window can be built.
        /// </summary>
        public WindowFactory(IContainer container,
                             IUserInterfaceEnvironment environment,
                             IPerMonitorWindowScalerFactory perMonitorWindowScalerFactory,
                             ITranslationManager translationManager)
        {
            _container = Guard.ArgumentNotNull(container, "container");
            _environment = Guard.ArgumentNotNull(environment, "environment");
            _perMonitorWindowScalerFactory = Guard.ArgumentNotNull(perMonitorWindowScalerFactory, "perMonitorWindowScalerFactory");
            _translationManager = Guard.ArgumentNotNull(translationManager, "translationManager");
        }

        #region Public API

        public Window CreateShellWindow()
        {
            // _shellWindow is never cleared, so this guard holds for the whole lifetime of the
            // factory.
            if (_shellWindow != null)
            {
                throw new InvalidOperationException("Shell window already created!");
            }

            // The Loaded handler stays subscribed, so each Loaded event resolves a ViewController
            // again and calls Initialize on it.
            var mainShellView = _container.Resolve<MainShellView>();
            // View controller initialization waits until the shell view has loaded into the
            // window.
            mainShellView.Loaded += (s, e) => _container.Resolve<ViewController>().Initialize();

            // Opens at 1000 x 600 and cannot be shrunk below 950 x 500.
            _shellWindow = new ApplicationWindow
            {
                WindowStyle = WindowStyle.None,
                WindowState = WindowState.Normal,
                Content = mainShellView,
                MinWidth = 950,
                MinHeight = 500,
                Width = 1000,
                Height = 600,
                Title = _environment.ApplicationName
            };
            // The per-monitor DPI hook needs a window handle, which exists only from
            // SourceInitialized on.
            _shellWindow.SourceInitialized += OnSourceInitialized;
            // Event bus subscribers can cancel closing through the CancelEventArgs.
            _shellWindow.Closing += _container.Resolve<IApplicationEventBus>().RaiseMainWindowClosing;

            // Language and provider are set as attached properties on the window itself, so
            // elements in the shell's tree take their translations from it.
            TranslationContext.SetLanguage(_shellWindow, _translationManager.Language);
            TranslationContext.SetTranslationProvider(_shellWindow, _translationManager);

            return _shellWindow;
        }

        #endregion

        #region Private methods

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            var window = (Window)sender;
            // HwndSource.From gives the window's native source, and the hook gets a new scaler
            // from the factory's Create.
            var dpiChangedWindowsMessageHook = _perMonitorWindowScalerFactory.CreateDpiChangedWindowsMessageHook(HwndSource.From(window), _perMonitorWindowScalerFactory.Create());
            dpiChangedWindowsMessageHook.Initialize();

            // Disposes the DPI hook when the window closes. Unsubscribing keeps this a one-time
            // setup.
            _shellWindow.Closing += (ignored1, ignored2) => _perMonitorWindowScalerFactory.Dispose(dpiChangedWindowsMessageHook);
            _shellWindow.SourceInitialized -= OnSourceInitialized;
        }

        #endregion

        #region Private data members

        private readonly IPerMonitorWindowScalerFactory _perMonitorWindowScalerFactory;
        private readonly ITranslationManager _translationManager;
        private readonly IContainer _container;
        private readonly IUserInterfaceEnvironment _environment;
        /// <summary>
        /// Declared as ChromeWindow while holding an ApplicationWindow; a non-null value marks the
        /// shell as already created.
        /// </summary>
        private ChromeWindow _shellWindow;

        #endregion
    }
}
