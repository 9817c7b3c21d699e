/*
 * Builds CEF settings that register one custom scheme, named by the handler's scheme info, whose
 * requests are served from embedded assembly resources; it also applies the off-screen rendering
 * performance arguments and turns CEF logging off.
 */
using CefSharp;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers
{
    public class BrowserHelper
    {
        public static CefSettings GetCefSettings(ISchemeHandler schemeHandler)
        {
            CefSettings settings = new CefSettings();
            var schemeInfo = schemeHandler.GetEmbeddedResourceSchemeInfo();
            var factory = new EmbeddedResourceSchemeHandlerFactory(schemeInfo);

            var scheme = new CefCustomScheme
            {
                SchemeName = schemeInfo.SchemeName,
                SchemeHandlerFactory = factory
            };
            settings.RegisterScheme(scheme);
            settings.SetOffScreenRenderingBestPerformanceArgs();
            settings.LogSeverity = LogSeverity.Disable;

            return settings;
        }
    }
}
