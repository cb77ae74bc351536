// Stand-in for the maker's shared Norlebex.General library: null-safe event raising.
using System;
using System.ComponentModel;

namespace Norlebex.General.Core
{
    public static class EventHandlerExtensions
    {
        public static void Notify(this PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        public static void Notify(this EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        public static void Notify<T>(this EventHandler<T> handler, object sender, T e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
