// Stand-in for the maker's shared Norlebex.General.Presentation library: value-changed subscriptions on dependency properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation
{
    /// <summary>
    /// Calls a handler (sender = the element) whenever the named dependency property of an element
    /// changes. Registrations are kept per element and handler, so they can be removed again.
    /// </summary>
    public class PropertyChangeNotifiersMonitor
    {
        private readonly Dispatcher _dispatcher;
        private readonly List<Registration> _registrations = new List<Registration>();
        private bool _cleanupPending;

        public PropertyChangeNotifiersMonitor(Dispatcher dispatcher)
        {
            _dispatcher = Guard.ArgumentNotNull(dispatcher, "dispatcher");
        }

        public void RegisterNotification(DependencyObject dependencyObject, string propertyName, EventHandler handler)
        {
            Guard.ArgumentNotNull(dependencyObject, "dependencyObject");
            Guard.ArgumentNotNull(handler, "handler");

            var descriptor = DependencyPropertyDescriptor.FromName(propertyName, dependencyObject.GetType(), dependencyObject.GetType());
            if (descriptor == null)
            {
                throw new ArgumentException("No dependency property named " + propertyName + " on " + dependencyObject.GetType(), "propertyName");
            }

            if (_registrations.Exists(r => r.Target == dependencyObject && r.Descriptor == descriptor && r.Handler == handler))
            {
                return;
            }

            descriptor.AddValueChanged(dependencyObject, handler);
            _registrations.Add(new Registration(dependencyObject, descriptor, handler));
        }

        public void RemoveRegistration(DependencyObject dependencyObject, EventHandler handler)
        {
            foreach (var registration in _registrations.FindAll(r => r.Target == dependencyObject && r.Handler == handler))
            {
                registration.Descriptor.RemoveValueChanged(dependencyObject, handler);
                _registrations.Remove(registration);
            }
        }

        /// <summary>
        /// Queues one removal pass, at background priority, of registrations whose element has been
        /// collected.
        /// </summary>
        public void DispatchCleanup()
        {
            if (_cleanupPending)
            {
                return;
            }

            _cleanupPending = true;
            _dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Cleanup));
        }

        private void Cleanup()
        {
            _cleanupPending = false;
            _registrations.RemoveAll(r => r.Target == null);
        }

        private class Registration
        {
            private readonly WeakReference _target;

            public Registration(DependencyObject target, DependencyPropertyDescriptor descriptor, EventHandler handler)
            {
                _target = new WeakReference(target);
                Descriptor = descriptor;
                Handler = handler;
            }

            public DependencyObject Target
            {
                get { return (DependencyObject)_target.Target; }
            }

            public DependencyPropertyDescriptor Descriptor { get; }

            public EventHandler Handler { get; }
        }
    }
}
