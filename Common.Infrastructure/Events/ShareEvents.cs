/*
 * Prism events that request sharing by email, Facebook or Twitter, each with a bool payload.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace ShareEvents
    {
        #region Events

        public class ShareByEmail : PubSubEvent<bool> {}

        public class ShareToFacebook : PubSubEvent<bool> { }

        public class ShareToTwitter : PubSubEvent<bool> { }
        
        #endregion
    }
}
