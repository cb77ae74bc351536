/*
 * Dims or disables the windows under a dialog while the dialog is shown. When a registered dialog
 * loads, an effect is chosen by its style and stored under that window. When the window unloads,
 * the stored effect is removed from the map and disposed. The map is the only state shared by the
 * two hooks, so a window's load has to come before its unload for its effect to be found.
 */
using System;
using System.Windows;
using Norlebex.Chinook.UserInterface.Common.Windows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;

namespace Norlebex.Chinook.UserInterface
{
    /// <summary>Dialog service that disables underlying owner windows.</summary>
    public class DialogWindowService : DialogWindowServiceBase
    {
        private readonly ILogService _logService;
        private readonly Foundation.IDisableEffectService _disableEffectService;
        /// <summary>
        /// Maps each loaded dialog to the effect it holds; an entry lives from load to unload.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<IDialogWindow, IDisposable> _openWindows
            = new System.Collections.Generic.Dictionary<IDialogWindow, IDisposable>();

        public DialogWindowService(
            [LogServiceName]ILogService logService, 
            Foundation.IDisableEffectService disableEffectService, 
            IDialogWindowServiceWindowFactory windowFactory) : base(windowFactory)
        {
            _logService = Guard.ArgumentNotNull(logService, nameof(logService));
            _disableEffectService = Guard.ArgumentNotNull(disableEffectService, nameof(disableEffectService));
        }

        protected override void OnWindowLoaded(IDialogWindow dialogWindow)
        {
            base.OnWindowLoaded(dialogWindow);

            IDisposable effect;
            // Progress indicators are disabled without dimming. Non-modal windows get a no-op
            // disposable, so unloading them still finds something to dispose. Every other style,
            // including any added later, dims out.
            switch (dialogWindow.DialogWindowStyle)
            {
                case DialogWindowStyle.ProgressIndicator:
                    effect = _disableEffectService.Disable(Foundation.DisableEffectType.NoDim);
                    break;
                case DialogWindowStyle.NonModal:
                    effect = EmptyDisposable.Instance;
                    break;
                default:
                    effect = _disableEffectService.Disable(Foundation.DisableEffectType.DimOut);
                    break;
            }

            if (_openWindows.ContainsKey(dialogWindow))
            {
                _logService.WarnFormat("Effect for dialog window {0} already held. Ignoring it.", dialogWindow);
                return;
            }

            _openWindows.Add(dialogWindow, effect);
        }

        protected override void OnWindowUnloaded(IDialogWindow dialogWindow)
        {
            base.OnWindowUnloaded(dialogWindow);
            IDisposable effect;
            // A window that unloads without a stored effect, such as one whose load was never
            // seen, is only logged.
            if (!_openWindows.TryGetValue(dialogWindow, out effect))
            {
                _logService.WarnFormat("Effect for dialog window {0} not held anymore. Ignoring it.", dialogWindow);
                return;
            }

            // Removing the entry before disposing means the map no longer has it even if Dispose
            // throws.
            _openWindows.Remove(dialogWindow);
            effect.Dispose();
        }
    }
}
