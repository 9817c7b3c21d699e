using System.Globalization;

namespace Common.Infrastructure.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its first letter in upper case, as the current culture writes it; the
        /// rest is kept. Example: "français" gives "Français".
        /// </summary>
        public static string ToFirstLetterUppercaseString(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1);
        }
    }
}
