// Stand-in for the maker's shared Norlebex.General library: event arguments carrying one value.
using System;

namespace Norlebex.General.Core
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
