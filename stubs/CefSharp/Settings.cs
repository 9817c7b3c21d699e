// Stand-in for the settings types (CefSettings, CefCustomScheme, BrowserSettings, LogSeverity) of the CefSharp browser engine (not served by any package registry here).
// No engine runs: the settings are only kept.
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>
    /// How much the engine logs.
    /// </summary>
    public enum LogSeverity
    {
        Default,
        Verbose,
        Info,
        Warning,
        Error,
        Disable
    }

    /// <summary>
    /// A URL scheme served by a factory of resource handlers.
    /// </summary>
    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    /// <summary>
    /// Process-wide engine settings.
    /// </summary>
    public class CefSettings
    {
        private readonly List<CefCustomScheme> _customSchemes = new List<CefCustomScheme>();

        public LogSeverity LogSeverity { get; set; }


        public void RegisterScheme(CefCustomScheme scheme)
        {
            _customSchemes.Add(scheme);
        }

        /// <summary>
        /// Tunes off-screen rendering; without an engine there is nothing to tune.
        /// </summary>
        public void SetOffScreenRenderingBestPerformanceArgs()
        {
        }
    }

    /// <summary>
    /// Settings of one browser.
    /// </summary>
    public class BrowserSettings
    {
        public bool? OffScreenTransparentBackground { get; set; }
    }
}
