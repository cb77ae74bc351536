/*
 * Supplies the component resource URIs of the dialog and message box window dictionaries; each URI
 * is built once per provider, and RelativeOrAbsolute accepts the relative component path.
 */
using System;
using Norlebex.TelviTro.Platform.UserInterface;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    public class WindowResourceProvider : IWindowResourceProvider
    {
        public Uri DialogWindowResources { get; } =
            new Uri("DMFirmwareUpgradeApp.UserInterface;component/VisualResources/Controls/DialogWindow.xaml", UriKind.RelativeOrAbsolute);

        public Uri MessageBoxWindowResources { get; } =
            new Uri("DMFirmwareUpgradeApp.UserInterface;component/VisualResources/Controls/MessageBoxWindow.xaml", UriKind.RelativeOrAbsolute);
    }
}
