/*
 * Gives CEF a new embedded-resource handler for every request on the registered scheme, all
 * sharing the scheme info passed at construction; the browser, frame, scheme name and request are
 * not consulted.
 */
using Common.WebBrowser.Interfaces;
using CefSharp;

namespace Common.WebBrowser.Helpers
{
    public class EmbeddedResourceSchemeHandlerFactory : ISchemeHandlerFactory
    {
        private readonly IEmbeddedResourceSchemeInfo _embeddedResourceSchemeInfo;
        public EmbeddedResourceSchemeHandlerFactory(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
        {
            _embeddedResourceSchemeInfo = embeddedResourceSchemeInfo;
        }
        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return new EmbeddedResourceSchemeHandler(_embeddedResourceSchemeInfo);
        }
    }
}
