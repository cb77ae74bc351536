/*
 * Holds a failure as an untyped object, with validation and change notification.
 */
using Norlebex.Chinook.UiFramework.Common;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public interface IFailureInfo : IValidatable, INotifyPropertyChanged
    {
        object Failure { get; set; }
    }
}
