// Stand-in for Facebook.FacebookOAuthResult of the Facebook SDK sign-in service (not served by any package registry here).
namespace Facebook
{
    /// <summary>
    /// The outcome of a sign-in redirect: an access token, or an error with its description.
    /// </summary>
    public class FacebookOAuthResult
    {
        public FacebookOAuthResult(string accessToken, string error, string errorDescription)
        {
            AccessToken = accessToken;
            Error = error;
            ErrorDescription = errorDescription;
        }

        public string AccessToken { get; }

        public string Error { get; }

        public string ErrorDescription { get; }

        /// <summary>
        /// True when the redirect carried an access token.
        /// </summary>
        public bool IsSuccess => !string.IsNullOrEmpty(AccessToken);
    }
}
