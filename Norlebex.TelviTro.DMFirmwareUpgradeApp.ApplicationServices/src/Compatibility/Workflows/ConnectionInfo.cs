/*
 * Bindable state of the connection step. It holds the two button flags that the engine sets and
 * reads for its connection commands, the upgrade strategy the user picked, and whether picking one
 * is allowed. Each setter notifies through ChangeAndNotify, and the object is marked valid at
 * construction.
 */
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class ConnectionInfo : ValidatableBase, IConnectionInfo
    {
        private bool _canUserSelectStrategy;
        private bool _cancelConnection;
        private bool _continueConnection;
        /// <summary>
        /// Holds the enum's default value until a strategy is assigned.
        /// </summary>
        private UpgradeStrategy _selectedUpgradeStrategy;

        public ConnectionInfo()
        {
            UpdateIsValid(true);
        }

        public bool CancelConnection
        {
            get { return _cancelConnection; }
            set { ChangeAndNotify(ref _cancelConnection, value); }
        }

        public bool ContinueConnection
        {
            get { return _continueConnection; }
            set { ChangeAndNotify(ref _continueConnection, value); }
        }

        public UpgradeStrategy SelectedUpgradeStrategy
        {
            get { return _selectedUpgradeStrategy; }
            set { ChangeAndNotify(ref _selectedUpgradeStrategy, value); }
        }

        public bool CanUserSelectStrategy
        {
            get { return _canUserSelectStrategy; }
            set { ChangeAndNotify(ref _canUserSelectStrategy, value); }
        }
    }
}
