/*
 * Prism events that publish whether the zoom scale can still increase or reduce, each with a bool
 * payload.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace ZoomEvents
    {
        #region Events

        public class IsCanIncreaseScaleChangedEvent : PubSubEvent<bool>
        {
        }
        public class IsCanReduceScaleChangedEvent : PubSubEvent<bool>
        {
        }
        #endregion
    }
}
