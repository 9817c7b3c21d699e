/*
 * Per-view browser configuration: title, icon, start URI, scripts run after main-frame loads, an
 * object exposed to JavaScript, and two URI lists.
 */
using System.Collections.Generic;

namespace Common.WebBrowser.Interfaces
{
    public interface IWebBrowserSettings
    {
        string Title { get; set; }
        string IconFile { get; set; }
        string BrowserUri { get; set; }
        List<string> JavaScriptList { get; set; }
        ICefJsObjectContainer CefJsObjectContainer { get; set; }
        List<string> UriListToNotifyOnRequest { get; set; }
        List<string> UriListToNotifyOnResponse { get; set; }
    }
}
