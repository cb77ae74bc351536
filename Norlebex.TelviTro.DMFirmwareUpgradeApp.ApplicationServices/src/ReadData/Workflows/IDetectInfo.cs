/*
 * Reports detection state for a wizard: whether the user asked to cancel and whether a relay was
 * detected.
 */
using System.ComponentModel;
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IDetectInfo : IValidatable, INotifyPropertyChanged
    {
        bool IsCancelDetectionRequested { get; } 
        bool IsRelayDetected { get; } 
    }
}
