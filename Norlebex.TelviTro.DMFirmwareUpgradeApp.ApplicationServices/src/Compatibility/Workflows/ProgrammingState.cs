/*
 * Gives four programming-run states plus four alias names that share their values, so each aliased
 * pair compares equal.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    /// <summary>
    /// Overall state of a programming run.
    /// </summary>
    public enum ProgrammingState
    {
        Complete,
        Waiting,
        NotConnectedDevice,
        Running,
        /// <summary>
        /// A switch cannot list both names of a pair, because they would be duplicate cases.
        /// </summary>
        Finished = Complete,
        ProgrammingInProgress = Waiting,
        RequiresReplugDeviceVisible = NotConnectedDevice,
        Upgrading = Running
    }
}
