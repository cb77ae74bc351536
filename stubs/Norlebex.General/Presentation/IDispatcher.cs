// Stand-in for the maker's shared Norlebex.General library: the GUI thread's dispatcher.
using System;

namespace Norlebex.General.Presentation
{
    public interface IDispatcher
    {
        bool CheckAccess();

        /// <summary>
        /// Queues the action on the dispatcher thread.
        /// </summary>
        void BeginInvoke(Action action);

        /// <summary>
        /// Runs the action on the dispatcher thread and waits for it.
        /// </summary>
        void Invoke(Action action);

        /// <summary>
        /// Returns once the condition holds. On the dispatcher thread it keeps processing the queue
        /// meanwhile (a nested frame); whoever makes the condition true calls Wake.
        /// </summary>
        void PushFrameUntil(Func<bool> condition);

        /// <summary>
        /// Makes waiting frames check their conditions again. Callable from any thread.
        /// </summary>
        void Wake();
    }
}
