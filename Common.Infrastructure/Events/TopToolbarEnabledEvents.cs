/*
 * Prism events for the availability of the top toolbar's zoom, compare and quick compare, each
 * publishing a bool to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace TopToolbarEnabledEvents
    {
        #region Events

        public class ZoomEnabled : PubSubEvent<bool>
        {
        }

        public class CompareEnabled : PubSubEvent<bool>
        {
        }

        public class QuickCompareEnabled : PubSubEvent<bool>
        {
        }

        #endregion
    }
}
