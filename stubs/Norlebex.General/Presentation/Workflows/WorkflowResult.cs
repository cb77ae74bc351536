// Stand-in for the maker's shared Norlebex.General library: how a workflow ended. The features name
// the same two outcomes differently, so the other names are aliases.
namespace Norlebex.General.Presentation.Workflows
{
    public enum WorkflowResult
    {
        Successful,
        Canceled,
        Succeeded = Successful,
        Done = Successful,
        Cancel = Canceled,
        Cancelled = Canceled,
        Aborted = Canceled
    }
}
