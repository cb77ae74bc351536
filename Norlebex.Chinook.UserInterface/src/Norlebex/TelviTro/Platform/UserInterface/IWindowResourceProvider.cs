using System;

namespace Norlebex.TelviTro.Platform.UserInterface
{
    /// <summary>
    /// Resource dictionaries the application supplies for the dialog and message box windows.
    /// </summary>
    public interface IWindowResourceProvider
    {
        Uri DialogWindowResources { get; }

        Uri MessageBoxWindowResources { get; }
    }
}
