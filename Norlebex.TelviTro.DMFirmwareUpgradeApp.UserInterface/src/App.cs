using System;
using System.Windows;
using System.Windows.Input;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    /// <summary>
    /// The WPF application. Merges the application's resource dictionaries and lets the caption
    /// buttons of the chrome-less windows close, minimize and maximize them.
    /// </summary>
    public class App : Application
    {
        private static readonly Uri ApplicationResources =
            new Uri("DMFirmwareUpgradeApp.UserInterface;component/VisualResources/Controls/ApplicationWindow.xaml", UriKind.RelativeOrAbsolute);

        static App()
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow((Window)s)));
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow((Window)s)));
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) => SystemCommands.MaximizeWindow((Window)s)));
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(SystemCommands.RestoreWindowCommand, (s, e) => SystemCommands.RestoreWindow((Window)s)));
        }

        public App(ITranslationManager translationManager)
        {
            TranslationManager = Guard.ArgumentNotNull(translationManager, "translationManager");
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = ApplicationResources });
        }

        /// <summary>
        /// Dialog windows take their translation context from here (see DialogWindow.xaml), since
        /// they are not part of the shell window's tree.
        /// </summary>
        public ITranslationManager TranslationManager { get; }
    }
}
