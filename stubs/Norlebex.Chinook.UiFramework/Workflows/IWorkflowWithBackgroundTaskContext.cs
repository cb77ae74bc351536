// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: what a workflow running on the
// GUI thread needs to wait, run background tasks and get back to that thread.
using System;
using Norlebex.General.Presentation.Threading;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.Chinook.UiFramework.Workflows
{
    public interface IWorkflowWithBackgroundTaskContext : IWorkflowRegistrationManagement
    {
        IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData);

        /// <summary>
        /// Queues the action on the GUI thread; callable from any thread.
        /// </summary>
        void DispatchToGuiThread(Action action);

        /// <summary>
        /// Keeps the GUI thread responsive until the condition holds; Signal makes it check again.
        /// </summary>
        void WaitUntil(Func<bool> condition);

        void Signal();
    }
}
