// Stand-in for the maker's shared Norlebex.TelviTro.Platform.UiFramework library: what an engine offers its stages.
using System;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.Platform.UiFramework.Workflows
{
    public interface IWorkflowStateMachineContext
    {
        /// <summary>
        /// Starts the task on another thread; EndTask on the result waits for it while the GUI stays live
        /// and rethrows the task's own exception.
        /// </summary>
        IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData);

        /// <summary>
        /// Queues the action on the GUI thread; callable from any thread.
        /// </summary>
        void DispatchToGuiThread(Action action);
    }

    public interface IWorkflowStateMachineContext<TResult, TStage, TUserAction> : IWorkflowStateMachineContext
    {
        /// <summary>
        /// Waits for the next user action; an action sent while nothing waits is dropped.
        /// </summary>
        TUserAction WaitForUserAction();

        IEngineStageResult MoveToStage(TStage stage);

        IEngineStageResult FinishWorkflow(TResult result);

        /// <summary>
        /// Throws: the action is not valid in the current stage.
        /// </summary>
        IEngineStageResult ThrowInvalidUserAction(TUserAction userAction);
    }

    /// <summary>
    /// What a stage returns; the engine unwraps it to its ProcessResult.
    /// </summary>
    public interface IEngineStageResult
    {
        T Unwrap<T>();
    }
}
