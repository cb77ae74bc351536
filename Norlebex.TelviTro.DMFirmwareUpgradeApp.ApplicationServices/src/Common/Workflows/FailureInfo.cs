/*
 * Holds whatever failure object a workflow reports as a bindable property. Each set notifies
 * listeners and passes to UpdateIsValid whether the failure is non-null.
 */
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows
{
    public class FailureInfo : ValidatableBase, IFailureInfo
    {
        private object _failure;

        public object Failure
        {
            get { return _failure; }
            set
            {
                ChangeAndNotify(ref _failure, value);
                UpdateIsValid(value != null);
            }
        }
    }
}
