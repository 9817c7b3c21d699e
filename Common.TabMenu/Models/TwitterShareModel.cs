// Stands in for sharing through Twitter, a sign-in service that cannot be reached in this build.
// It never signs in: asking for the login page reports that sharing to Twitter is not available,
// and no user data or upload is ever produced.
using System;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;

namespace Common.TabMenu.Models
{
    public class TwitterShareModel
    {
        private static string NotAvailableMessage => "Sharing to Twitter is not available in this version.".Translate();

        /// <summary>
        /// Shows an error message to the user.
        /// </summary>
        public Action<string> ShowErrorMessage { get; set; }

        /// <summary>
        /// Reports that signing in is not available and gives no login page.
        /// </summary>
        public Uri GetLoginUrl()
        {
            ShowErrorMessage?.Invoke(NotAvailableMessage);
            return null;
        }

        public Uri GetLogOutUrl()
        {
            return null;
        }

        public void Logout()
        {
        }

        /// <summary>
        /// No user data is ever stored.
        /// </summary>
        public string LoadUserData()
        {
            return null;
        }

        public string GetUserData(string verifierCode)
        {
            return null;
        }

        /// <summary>
        /// No login page is shown, so no navigation carries a verifier code.
        /// </summary>
        public string ParseOAuthResult(Uri uri)
        {
            return null;
        }

        /// <summary>
        /// Reports the error: nothing is uploaded.
        /// </summary>
        public bool SharePhoto(string status, BitmapSource image)
        {
            ShowErrorMessage?.Invoke(NotAvailableMessage);
            return false;
        }
    }
}
