/*
 * Prism events with no payload for filter panel commands: new preset, collapse all, expand all,
 * reset all and delete all. Subscribers receive the signal only, without any data.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace FiltersCommandEvents
    {
        #region Events

        public class CreateNewPreset : PubSubEvent
        {
        }

        public class CollapseAll : PubSubEvent
        {
        }

        public class ResetAll : PubSubEvent
        {
        }

        public class ExpandAll : PubSubEvent
        {
        }

        public class DeleteAll : PubSubEvent
        {
        }

        #endregion
    }
}
