// Stand-in for the maker's shared Norlebex.General library: a disposable that does nothing.
using System;

namespace Norlebex.General.Core
{
    public sealed class EmptyDisposable : IDisposable
    {
        public static readonly IDisposable Instance = new EmptyDisposable();

        private EmptyDisposable()
        {
        }

        public void Dispose()
        {
        }
    }
}
