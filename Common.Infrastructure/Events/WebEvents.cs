/*
 * Prism events that each carry a string, one for a requested URI and one for a received web
 * response.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace WebEvents
    {
        #region Events

        public class UriRequested : PubSubEvent<string>
        {
        }

        public class WebResponseReceived : PubSubEvent<string>
        {
        }

        #endregion
    }
}
