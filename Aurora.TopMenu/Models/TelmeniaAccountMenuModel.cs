/*
 * Opens account-related web pages: each public method passes one fixed link constant to OpenURL,
 * which hands it to the system through Process.Start. No state is kept between calls.
 */
using System.Diagnostics;

namespace Aurora.TopMenu.Models
{
    public class TelmeniaAccountMenuModel
    {
        #region Constants

        private const string UserGuideURL = "http://links.vendor.example/BW";
        private const string QuickAccessURL = "http://links.vendor.example/BW?c_url=1";
        private const string MySoftwareURL = "http://links.vendor.example/BW?c_url=2";
        private const string PhotoContestsURL = "http://links.vendor.example/BW?c_url=3";
        private const string ExclusiveVideosURL = "http://links.vendor.example/BW?c_url=4";
        private const string ContactTelmeniaURL = "http://links.vendor.example/BW?c_url=5";

        #endregion Constants

        #region Account links

        public void LogIn()
        {
            OpenURL(UserGuideURL);
        }

        public void QuickAccess()
        {
            OpenURL(QuickAccessURL);
        }

        public void MySoftware()
        {
            OpenURL(MySoftwareURL);
        }

        public void PhotoContests()
        {
            OpenURL(PhotoContestsURL);
        }

        public void ExclusiveVideos()
        {
            OpenURL(ExclusiveVideosURL);
        }

        public void ContactTelmenia()
        {
            OpenURL(ContactTelmeniaURL);
        }

        #endregion Account links

        #region Private methods

        private void OpenURL(string url)
        {
            // Any exception from Process.Start, such as a Win32Exception when no handler is
            // registered, propagates to the calling menu item.
            Process.Start(url);
        }

        #endregion
    }
}
