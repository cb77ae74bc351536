using System;

namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Interface for Windows which have an Handle.
    /// Normally this windows are not known to the WindowOwnerService, this is asure
    /// that the owner for this window is defined and Window which referes to an other window.
    /// </summary>
    public interface IInteropWindow
    {
        /// <summary>
        /// Gets the HALND of the window.
        /// </summary>
        IntPtr Handle { get; }
    }
}
