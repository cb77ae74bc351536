using System;

namespace Norlebex.Chinook.UserInterface.Foundation
{
	/// <summary>
	/// InfoUpdated uses a plain EventHandler that carries no data, so listeners must read Info
	/// again after the event.
	/// </summary>
	public interface IDisableEffectService
    {
        /// <summary>
        /// Function to disable the element.
        /// </summary>
        /// <param name="disableEffectType">
        /// Type of the effect used to disable the element.
        /// </param>
        /// <returns>
        /// Can be used by child class to dispose it.
        /// </returns>
        IDisposable Disable(DisableEffectType disableEffectType);

        /// <summary>
        /// Gets the info which contains all data which are needed to build the helper window.
        /// </summary>
        IDisableEffectInfo Info { get; }

        /// Event to inform parent class the there is an update in the info
        event EventHandler InfoUpdated;
    }
}
