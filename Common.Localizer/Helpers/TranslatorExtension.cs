using Common.Infrastructure.Logics;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Text helpers the views and models call on their captions. No translations ship, so
    /// Translate gives the text as written.
    /// </summary>
    public static class TranslatorExtension
    {
        private const string AppNamePlaceholder = "<AppName>";

        public static string Translate(this string text)
        {
            return Translator.Instance.Translate(text);
        }

        /// <summary>
        /// Puts the application's name in place of every &lt;AppName&gt; in the text.
        /// </summary>
        public static string ReplaceAppName(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return text.Replace(AppNamePlaceholder, ApplicationHelper.Instance.AppName);
        }
    }
}
