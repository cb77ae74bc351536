/*
 * Tracks whether an operation is running. MarkAsRunning sets the flag and returns a disposable
 * that clears it, and each change raises IsRunningChanged. Calls are not counted, so disposing any
 * handle clears the flag.
 */
using Norlebex.General.Core;
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public class RunningState
    {
        public event Action IsRunningChanged;
        public bool IsRunning { get; private set; }

        public IDisposable MarkAsRunning()
        {
            IsRunning = true;
            Notify();
            return new DelegateDisposable(() =>
            {
                IsRunning = false;
                Notify();
            });
        }


        private void Notify()
        {
            IsRunningChanged?.Invoke();
        }
    }
}
