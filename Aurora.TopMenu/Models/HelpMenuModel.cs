/*
 * Opens help resources: three fixed links go to the system's default handler through OpenURL,
 * while update checks and the about window are handed to their own dialogs. No state is kept
 * between calls.
 */
using Aurora.About.Models;
using Common.Update;
using System.Diagnostics;

namespace Aurora.TopMenu.Models
{
    public class HelpMenuModel
    {
        #region Constants

        private const string UserGuideURL = "http://links.vendor.example/BV";
        private const string VideoTutorialsURL = "http://links.vendor.example/BV?c_url=1";
        private const string TelmeniaBlogURL = "http://links.vendor.example/BV?c_url=2";

        #endregion Constants

        #region Open UserGuide / OpenVideo / OpenBlog / CheckForUpdates

        public void CheckForUpdates()
        {
            UpdateDialog.Show(false);
        }

        public void OpenUserGuide()
        {
            OpenURL(UserGuideURL);
        }

        public void OpenVideoTutorials()
        {
            OpenURL(VideoTutorialsURL);
        }

        public void OpenTelmeniaBlog()
        {
            OpenURL(TelmeniaBlogURL);
        }

        #endregion Open UserGuide / OpenVideo / OpenBlog / CheckForUpdates

        #region Private methods

        private void OpenURL(string url)
        {
            // Starting a process from a bare link relies on shell execution, the default on .NET
            // Framework, to open it in the registered handler.
            Process.Start(url);
        }

        #endregion

        public void OpenAboutWindow()
        {
            // Static call; this model holds no reference to the window.
            AboutWindow.ShowDialog();
        }
    }
}
