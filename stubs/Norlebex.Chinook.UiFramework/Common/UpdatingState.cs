// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: marks a scope in which values are being updated together.
using System;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UiFramework.Common
{
    public class UpdatingState
    {
        private int _depth;

        public bool IsUpdating => _depth > 0;

        public IDisposable MarkAsUpdating()
        {
            _depth++;
            return new DelegateDisposable(() => _depth--);
        }
    }
}
