// Stand-in for Facebook.FacebookClient of the Facebook SDK sign-in service (not served by any package registry here).
// No service is reached: sign-in URLs are built and redirect URLs parsed, but every Graph API call
// fails with FacebookOAuthException as for a user who is not signed in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Facebook
{
    /// <summary>
    /// A Graph API call that failed because no valid access token was given.
    /// </summary>
    public class FacebookOAuthException : Exception
    {
        public FacebookOAuthException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Client of the sign-in service and its Graph API.
    /// </summary>
    public class FacebookClient
    {
        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }

        /// <summary>
        /// The sign-in dialog address; parameters (an anonymous object or dictionary) become its query.
        /// </summary>
        public Uri GetLoginUrl(object parameters)
        {
            return BuildUrl("https://www.facebook.com/dialog/oauth", parameters);
        }

        /// <summary>
        /// The sign-out address; parameters (an anonymous object or dictionary) become its query.
        /// </summary>
        public Uri GetLogoutUrl(object parameters)
        {
            return BuildUrl("https://www.facebook.com/logout.php", parameters);
        }

        /// <summary>
        /// Reads the access token or the error from a sign-in redirect (fragment or query).
        /// False when the address carries neither.
        /// </summary>
        public bool TryParseOAuthCallbackUrl(Uri url, out FacebookOAuthResult facebookOAuthResult)
        {
            facebookOAuthResult = null;
            if (url == null || !url.IsAbsoluteUri)
            {
                return false;
            }
            var values = new Dictionary<string, string>();
            foreach (string pair in (url.Query.TrimStart('?') + "&" + url.Fragment.TrimStart('#')).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    values[Unescape(pair.Substring(0, equals))] = Unescape(pair.Substring(equals + 1));
                }
            }
            string accessToken, error, errorDescription;
            values.TryGetValue("access_token", out accessToken);
            values.TryGetValue("error", out error);
            values.TryGetValue("error_description", out errorDescription);
            if (string.IsNullOrEmpty(accessToken) && string.IsNullOrEmpty(error))
            {
                return false;
            }
            facebookOAuthResult = new FacebookOAuthResult(accessToken, error, errorDescription);
            return true;
        }

        /// <summary>
        /// A Graph API read; always fails, nobody is signed in.
        /// </summary>
        public object Get(string path)
        {
            throw new FacebookOAuthException("Not signed in.");
        }

        /// <summary>
        /// A Graph API post; always fails, nobody is signed in.
        /// </summary>
        public object Post(string path, object parameters)
        {
            throw new FacebookOAuthException("Not signed in.");
        }

        private static string Unescape(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static Uri BuildUrl(string address, object parameters)
        {
            var values = parameters as IDictionary<string, object>;
            if (values == null)
            {
                values = new Dictionary<string, object>();
                if (parameters != null)
                {
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(parameters))
                    {
                        values[property.Name] = property.GetValue(parameters);
                    }
                }
            }
            string query = string.Join("&", values.Where(v => v.Value != null)
                .Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture))));
            return new Uri(query.Length == 0 ? address : address + "?" + query);
        }
    }
}
