/*
 * Prism events for effect popups. Two of them carry a bool, and the enable-change event passes the
 * affected EffectPopupControl to its subscribers.
 */
using Common.MVVM.Extensions;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace PopupEvents
    {
        #region Events

        public class PopupActionSelectedEvent : PubSubEvent<bool>
        {
        }

        public class PopupEnableChangedEvent : PubSubEvent<EffectPopupControl>
        {
        }

        public class PopupShareExecuteEvent : PubSubEvent<bool>
        {
        }

        #endregion
    }
}
