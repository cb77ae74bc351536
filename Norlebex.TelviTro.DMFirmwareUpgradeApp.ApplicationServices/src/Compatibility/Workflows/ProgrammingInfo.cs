/*
 * Bindable holder for the overall programming state. It is marked valid at construction, starts in
 * ProgrammingInProgress, and announces later changes through ChangeAndNotify.
 */
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class ProgrammingInfo : ValidatableBase, IProgrammingInfo
    {
        private ProgrammingState _programmingState;

        public ProgrammingInfo()
        {
            UpdateIsValid(true);
            ProgrammingState = ProgrammingState.ProgrammingInProgress;
        }

        public ProgrammingState ProgrammingState
        {
            get { return _programmingState; }
            set { ChangeAndNotify(ref _programmingState, value); }
        }
    }
}
