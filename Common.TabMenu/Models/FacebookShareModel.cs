// Stands in for sharing through Facebook, a sign-in service that cannot be reached in this build.
// It never signs in: asking for the login page tells the user that sharing to Facebook is not
// available, and no token, user or upload is ever produced.
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;
using Facebook;

namespace Common.TabMenu.Models
{
    public class FacebookShareModel
    {
        private static string NotAvailableMessage => "Sharing to Facebook is not available in this version.".Translate();

        /// <summary>
        /// Says that signing in is not available and gives no login page.
        /// </summary>
        public Uri GetLoginUrl()
        {
            MessageBox.Show(NotAvailableMessage);
            return null;
        }

        public Uri GetLogOutUrl(string accessToken)
        {
            return null;
        }

        /// <summary>
        /// No token is ever stored.
        /// </summary>
        public string LoadAccessToken()
        {
            return null;
        }

        public string GetUserName(string accessToken)
        {
            return null;
        }

        public string GetAccessToken(FacebookOAuthResult oauthResult)
        {
            return null;
        }

        /// <summary>
        /// No login page is shown, so no navigation carries a sign-in result.
        /// </summary>
        public FacebookOAuthResult ParseOAuthResult(Uri uri)
        {
            return null;
        }

        /// <summary>
        /// Returns the error message: nothing is uploaded.
        /// </summary>
        public string SharePhoto(string accessToken, string status, BitmapSource image)
        {
            return NotAvailableMessage;
        }
    }
}
