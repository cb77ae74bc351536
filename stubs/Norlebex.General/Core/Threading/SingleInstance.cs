// Stand-in for the maker's shared Norlebex.General library: one running instance per id, held by a named mutex.
using System;
using System.Threading;

namespace Norlebex.General.Core.Threading
{
    public sealed class SingleInstance : IDisposable
    {
        private Mutex _mutex;

        private SingleInstance(Mutex mutex)
        {
            _mutex = mutex;
        }

        public static bool TryRegisterSingleInstance(string id, out SingleInstance singleInstance)
        {
            var mutex = new Mutex(true, "Local\\" + id, out bool createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                singleInstance = null;
                return false;
            }
            singleInstance = new SingleInstance(mutex);
            return true;
        }

        public void Dispose()
        {
            var mutex = Interlocked.Exchange(ref _mutex, null);
            if (mutex == null) return;
            mutex.ReleaseMutex();
            mutex.Dispose();
        }
    }
}
