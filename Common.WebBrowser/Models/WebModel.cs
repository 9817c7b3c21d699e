/*
 * Republishes browser traffic on the event aggregator obtained from EventContainer: each requested
 * URI as a UriRequested event and each response string as a WebResponseReceived event.
 */
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.WebBrowser.Models
{
    public class WebModel
    {
        protected readonly IEventAggregator _eventAggregator;

        public WebModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void HandleUriRequest(string uri)
        {
            _eventAggregator.GetEvent<UriRequested>().Publish(uri);
        }

        public void HandleWebResponse(string response)
        {
            _eventAggregator.GetEvent<WebResponseReceived>().Publish(response);
        }
    }
}
