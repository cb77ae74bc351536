/*
 * Holds two bindable flags, a request to cancel detection and whether a relay was found, and
 * raises change notification whenever either is set. The object is marked valid at construction
 * and nothing here changes that.
 */
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows
{
    public class DetectInfo : ValidatableBase, IDetectInfo
    {
        private bool _isCancelDetectionRequested;
        private bool _isRelayDetected;


        public DetectInfo()
        {
            UpdateIsValid(true);
        }

        public bool IsCancelDetectionRequested
        {
            get { return _isCancelDetectionRequested; }
            set { ChangeAndNotify(ref _isCancelDetectionRequested, value); }
        }

        public bool IsRelayDetected
        {
            get { return _isRelayDetected; }
            set { ChangeAndNotify(ref _isRelayDetected, value); }
        }
    }
}
