/*
 * Creates dialog and message box windows through one shared path: each new window receives the
 * modality service's ShowModal as a delegate, then Prepare merges the optional resource dictionary
 * and assigns an owner. Every call returns a fresh window, and the three services are required and
 * stored once at construction.
 */
using System;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.Chinook.UserInterface.Controls.Windows;
using Norlebex.General.Core;
using Norlebex.TelviTro.Platform.UserInterface;

namespace Norlebex.Chinook.UserInterface.Foundation
{
    /// <summary>
    /// Creates the dialog and message box windows: shown modal through the modality service, owned
    /// by the current owner, and styled by the dictionaries the application provides.
    /// </summary>
    public class WindowFactory : IDialogWindowServiceWindowFactory
    {
        private readonly IWindowModalityServiceManagement _windowModalityService;
        private readonly IWindowOwnerService _windowOwnerService;
        private readonly IWindowResourceProvider _windowResourceProvider;

        public WindowFactory(
            IWindowModalityServiceManagement windowModalityService,
            IWindowOwnerService windowOwnerService,
            IWindowResourceProvider windowResourceProvider)
        {
            _windowModalityService = Guard.ArgumentNotNull(windowModalityService, nameof(windowModalityService));
            _windowOwnerService = Guard.ArgumentNotNull(windowOwnerService, nameof(windowOwnerService));
            _windowResourceProvider = Guard.ArgumentNotNull(windowResourceProvider, nameof(windowResourceProvider));
        }

        public IDialogWindow CreateDialogWindow()
        {
            // ShowModal is passed as a delegate bound to this factory's modality service, not
            // invoked here; the window decides when to call it.
            var window = new DialogWindow(_windowModalityService.ShowModal);
            Prepare(window, _windowResourceProvider.DialogWindowResources);
            return window;
        }

        public IMessageBoxWindow CreateMessageBoxWindow()
        {
            var window = new MessageBoxWindow(_windowModalityService.ShowModal);
            Prepare(window, _windowResourceProvider.MessageBoxWindowResources);
            return window;
        }

        private void Prepare(DialogWindow window, Uri resources)
        {
            // A null URI means the application supplies no styling for this window kind, and the
            // window keeps only its own resources.
            if (resources != null)
            {
                window.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = resources });
            }

            // The owner is assigned last, once the merged resources are in place.
            _windowOwnerService.UpdateOwner(window);
        }
    }
}
