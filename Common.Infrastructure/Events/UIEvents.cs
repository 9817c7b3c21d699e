/*
 * Prism events that block and unblock the interface and show or hide progress. Only ShowProgress
 * carries data, a ProgressInfo.
 */
using Common.Infrastructure.DataModels;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace UIEvents
    {
        #region Events

        public class BlockUI : PubSubEvent
        {
        }

        public class UnblockUI : PubSubEvent
        {
        }

        public class ShowProgress : PubSubEvent<ProgressInfo>
        {
        }

        public class HideProgress : PubSubEvent
        {
        }

        #endregion
    }
}
