// Stand-in for the maker's shared Norlebex.General library: workflow contracts.
namespace Norlebex.General.Presentation.Workflows
{
    public interface IWorkflow<out TResult>
    {
        TResult Run();
    }

    public interface IWorkflowFactory
    {
        /// <summary>
        /// Resolves the workflow through the container; T may be an interface or a concrete class.
        /// </summary>
        T CreateWorkflow<T>();
    }

    /// <summary>
    /// The infrastructure a workflow is registered with while it runs.
    /// </summary>
    public interface IWorkflowRegistrationManagement
    {
    }

    /// <summary>
    /// The screen a workflow shows while it runs; disposing it closes the screen.
    /// </summary>
    public interface IWorkflowScreen
    {
    }
}
