// Stand-in for the maker's shared Norlebex.General.Presentation library: a hook for a window's DPI changes.
using System;

namespace Norlebex.General.Presentation.Windows.DpiScaling
{
    public interface IDpiChangedWindowsMessageHook : IDisposable
    {
        /// <summary>
        /// Starts listening and reports the current scaling once.
        /// </summary>
        void Initialize();

        event EventHandler<DpiChangedEventArgs> DpiChanged;

        event EventHandler<DpiChangedMessageReceivedEventArgs> DpiChangedMessageReceived;
    }
}
