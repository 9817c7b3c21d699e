// Stand-in for the interfaces (IWebBrowser, IBrowser, IFrame, IRequest, IResponse, ICallback, IRequestHandler, IResourceHandler, IResponseFilter, ISchemeHandlerFactory, IContextMenuHandler) of the CefSharp browser engine (not served by any package registry here).
// No engine runs, so nothing calls the handlers.
using System;
using System.IO;

namespace CefSharp
{
    /// <summary>
    /// A browser control.
    /// </summary>
    public interface IWebBrowser
    {
    }

    /// <summary>
    /// One browser instance of the engine.
    /// </summary>
    public interface IBrowser
    {
    }

    /// <summary>
    /// A frame of a page.
    /// </summary>
    public interface IFrame
    {
        /// <summary>
        /// True for the page's top frame.
        /// </summary>
        bool IsMain { get; }
    }

    /// <summary>
    /// A request the page makes.
    /// </summary>
    public interface IRequest
    {
        string Url { get; set; }
    }

    /// <summary>
    /// The response a handler gives.
    /// </summary>
    public interface IResponse
    {
        int StatusCode { get; set; }

        string StatusText { get; set; }

        string MimeType { get; set; }
    }

    /// <summary>
    /// Lets an asynchronous handler tell the engine to go on.
    /// </summary>
    public interface ICallback : IDisposable
    {
        void Continue();
    }

    /// <summary>
    /// Is asked about navigation and may filter the responses of the browser it is set on.
    /// </summary>
    public interface IRequestHandler
    {
        /// <summary>
        /// Called before a navigation; true cancels it.
        /// </summary>
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isRedirect);

        /// <summary>
        /// A filter for the response body, or null for none.
        /// </summary>
        IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response);
    }

    /// <summary>
    /// Serves one request.
    /// </summary>
    public interface IResourceHandler : IDisposable
    {
        bool ProcessRequest(IRequest request, ICallback callback);

        void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl);

        bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback);

        bool CanGetCookie(Cookie cookie);

        bool CanSetCookie(Cookie cookie);

        void Cancel();
    }

    /// <summary>
    /// Result of one IResponseFilter.Filter call.
    /// </summary>
    public enum FilterStatus
    {
        NeedMoreData,
        Done,
        Error
    }

    /// <summary>
    /// Sees (and may change) a response body chunk by chunk.
    /// </summary>
    public interface IResponseFilter : IDisposable
    {
        bool InitFilter();

        FilterStatus Filter(Stream dataIn, out long dataInRead, Stream dataOut, out long dataOutWritten);
    }

    /// <summary>
    /// Creates the handler of each request to a custom scheme.
    /// </summary>
    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    /// <summary>
    /// Decides the page's context menu.
    /// </summary>
    public interface IContextMenuHandler
    {
    }
}
