// Stand-in for the process-wide entry point (Cef) of the CefSharp browser engine (not served by any package registry here).
// No engine starts: the settings, with their registered schemes, are only kept.
namespace CefSharp
{
    /// <summary>
    /// Starts the engine once per process with its settings.
    /// </summary>
    public static class Cef
    {
        private static CefSettings _settings;

        public static bool Initialize(CefSettings settings)
        {
            _settings = settings;
            return true;
        }
    }
}
