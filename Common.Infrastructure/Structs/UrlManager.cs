using System;
using System.Diagnostics;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Logics;

namespace Common.Infrastructure.Structs
{
    /// <summary>
    /// Web addresses for the running application, opened in the user's default browser.
    /// </summary>
    public class UrlManager
    {
        private static readonly Lazy<UrlManager> _instance = new Lazy<UrlManager>(() => new UrlManager());

        public static UrlManager Instance => _instance.Value;

        private UrlManager()
        {
        }

        /// <summary>
        /// The page with more presets for this application.
        /// </summary>
        public string UrlGetMorePresets => ApplicationHelper.Instance.IsLuminar
            ? OnlineUrl.GetMorePresetsLuminar
            : OnlineUrl.GetMorePresetsAurora;

        /// <summary>
        /// The purchase page for this application, shown in the program's browser window.
        /// </summary>
        public string UrlPurchase => ApplicationHelper.Instance.IsLuminar
            ? OnlineUrl.PurchaseLuminar
            : OnlineUrl.PurchaseAurora;

        public void OpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
