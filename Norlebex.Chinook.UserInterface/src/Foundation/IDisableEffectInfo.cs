/*
 * Exposes the chosen DisableEffectType as a read-only value that can be validated and raises
 * change notifications.
 */
using System.ComponentModel;

using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.Chinook.UserInterface.Foundation
{
    public interface IDisableEffectInfo : IValidatable, INotifyPropertyChanged
    {
        DisableEffectType DisableEffect { get; }
    }
}
