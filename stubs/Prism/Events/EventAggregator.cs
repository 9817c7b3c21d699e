// Stand-in for Prism.Events.EventAggregator of the Prism library (not served by any package registry here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

namespace Prism.Events
{
    /// <summary>
    /// Keeps one instance per event type. Events it creates deliver ThreadOption.UIThread
    /// subscriptions through the synchronization context of the thread that created the aggregator.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _syncContext;

        public EventAggregator()
        {
            _syncContext = SynchronizationContext.Current ?? GetDispatcherContext();
        }

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { SynchronizationContext = _syncContext };
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }

        /// <summary>
        /// The context of a WPF dispatcher already running on this thread, if any. Kept apart so that
        /// a runtime without WPF's dispatcher only loses the UI context.
        /// </summary>
        private static SynchronizationContext GetDispatcherContext()
        {
            try
            {
                return GetDispatcherContextCore();
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SynchronizationContext GetDispatcherContextCore()
        {
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            return dispatcher == null ? null : new DispatcherSynchronizationContext(dispatcher);
        }
    }
}
