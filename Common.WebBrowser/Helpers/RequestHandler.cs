using System;
using CefSharp;
using Common.WebBrowser.Filters;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers
{
    /// <summary>
    /// Reports the browser's navigations and the responses of the addresses the settings list.
    /// </summary>
    public class RequestHandler : IRequestHandler
    {
        private readonly IWebBrowserSettings _webBrowserSettings;

        public RequestHandler(IWebBrowserSettings webBrowserSettings)
        {
            _webBrowserSettings = webBrowserSettings;
        }

        /// <summary>
        /// Raised with the address of every navigation.
        /// </summary>
        public event Action<string> OnRequest;

        /// <summary>
        /// Raised with the response text of an address in UriListToNotifyOnResponse.
        /// </summary>
        public event Action<string> OnResponse;

        /// <summary>
        /// An address in UriListToNotifyOnRequest is handed on and not opened in the browser.
        /// </summary>
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isRedirect)
        {
            OnRequest?.Invoke(request.Url);

            return _webBrowserSettings.UriListToNotifyOnRequest?.Contains(request.Url) == true;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            if (_webBrowserSettings.UriListToNotifyOnResponse?.Contains(request.Url) != true)
            {
                return null;
            }

            return new PassThruNotifyResponseFilter(r => OnResponse?.Invoke(r));
        }
    }
}
