// Stand-in for the maker's shared Norlebex.General library: background task contracts.
using System;

namespace Norlebex.General.Presentation.Threading
{
    /// <summary>
    /// What a background task receives: the data it was started with.
    /// </summary>
    public interface IBackgroundTaskUpdate
    {
        object TaskData { get; }
    }

    public interface IBackgroundTasksLogService
    {
        void DebugFormat(string format, params object[] args);

        void Debug(object message);

        void Error(object message, Exception exception);
    }

    /// <summary>
    /// A running background task. EndTask waits (pumping the dispatcher when called on its thread)
    /// and rethrows the task's own exception.
    /// </summary>
    public interface IBackgroundTask
    {
        bool IsCompleted { get; }

        void EndTask();

        T EndTask<T>();
    }

    public interface IBackgroundTasksService
    {
        IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData);
    }
}
