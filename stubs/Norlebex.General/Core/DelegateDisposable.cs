// Stand-in for the maker's shared Norlebex.General library: runs an action once on Dispose.
using System;
using System.Threading;

namespace Norlebex.General.Core
{
    public class DelegateDisposable : IDisposable
    {
        private Action _dispose;

        public DelegateDisposable(Action dispose)
        {
            _dispose = Guard.ArgumentNotNull(dispose, "dispose");
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _dispose, null)?.Invoke();
        }
    }
}
