// Stand-in for the maker's shared Norlebex.General library: IDispatcher over a WindowsBase Dispatcher.
// Only the (DispatcherPriority, Delegate) overloads are used, because the others throw under Mono.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation
{
    public class DispatcherAdapter : IDispatcher
    {
        private readonly Dispatcher _dispatcher;
        private readonly List<KeyValuePair<DispatcherFrame, Func<bool>>> _frames = new List<KeyValuePair<DispatcherFrame, Func<bool>>>();

        public DispatcherAdapter(Dispatcher dispatcher)
        {
            _dispatcher = Guard.ArgumentNotNull(dispatcher, "dispatcher");
        }

        public bool CheckAccess()
        {
            return _dispatcher.CheckAccess();
        }

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        public void Invoke(Action action)
        {
            if (CheckAccess())
                action();
            else
                _dispatcher.Invoke(DispatcherPriority.Normal, action);
        }

        public void PushFrameUntil(Func<bool> condition)
        {
            if (!CheckAccess())
            {
                while (!condition()) Thread.Sleep(10);
                return;
            }
            if (condition()) return;

            var frame = new DispatcherFrame();
            var entry = new KeyValuePair<DispatcherFrame, Func<bool>>(frame, condition);
            _frames.Add(entry);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                _frames.Remove(entry);
            }
        }

        public void Wake()
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(CheckFrames));
        }

        private void CheckFrames()
        {
            foreach (var entry in _frames.ToArray())
            {
                if (entry.Value()) entry.Key.Continue = false;
            }
        }
    }
}
