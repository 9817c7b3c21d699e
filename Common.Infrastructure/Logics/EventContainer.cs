using Prism.Events;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Holder of the shared event aggregator, read as EventContainer.EventInstance.EventAggregator.
    /// </summary>
    public static class EventContainer
    {
        /// <summary>
        /// Holds the one event aggregator that every model and view model publishes and subscribes
        /// through. The start calls Initialize on the UI thread, so that UIThread subscriptions
        /// find the dispatcher; a read before that creates the aggregator on the reading thread.
        /// </summary>
        public static class EventInstance
        {
            private static readonly object _sync = new object();
            private static IEventAggregator _eventAggregator;

            public static IEventAggregator EventAggregator
            {
                get
                {
                    if (_eventAggregator == null)
                    {
                        Initialize();
                    }

                    return _eventAggregator;
                }
            }

            /// <summary>
            /// Creates the aggregator if none exists yet; a second call keeps the first one, so
            /// subscriptions already made stay in place.
            /// </summary>
            public static void Initialize()
            {
                lock (_sync)
                {
                    if (_eventAggregator == null)
                    {
                        _eventAggregator = new EventAggregator();
                    }
                }
            }
        }
    }
}
