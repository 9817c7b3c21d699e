/*
 * Defines the predefined background brushes and their ARGB hex strings, and maps a brush back to a
 * translated display name. LoaderSettings uses DefaultHex as its starting colour.
 */
using System.Windows.Media;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Settings
{
    public static class BackgroundColors
    {
        public static SolidColorBrush Dark = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0F0F0F"));
        public static SolidColorBrush DarkGray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF252525"));
        public static SolidColorBrush Gray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF434343"));
        public static SolidColorBrush LightGray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF616161"));
        public static SolidColorBrush White = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));

        /// <summary>
        /// These strings must match WPF Color.ToString(), which gives #AARRGGBB with upper-case
        /// digits, because ConvertToString switches on that text.
        /// </summary>
        public const string DarkHex = "#FF0F0F0F";
        public const string DarkGrayHex = "#FF252525";
        public const string GrayHex = "#FF434343";
        public const string LightGrayHex = "#FF616161";
        public const string WhiteHex = "#FFFFFFFF";

        public const string DefaultHex = DarkHex;

        /// <summary>
        /// A null brush, or a colour that is not one of the five constants, yields an empty string;
        /// a matching colour yields its translated name.
        /// </summary>
        public static string ConvertToString(SolidColorBrush brush)
        {
            if (brush == null)
            {
                return string.Empty;
            }

            switch (brush.Color.ToString())
            {
                case DarkHex:
                    return TranslatorExtension.Translate("Dark");
                case DarkGrayHex:
                    return TranslatorExtension.Translate("Dark Gray");
                case GrayHex:
                    return TranslatorExtension.Translate("Gray");
                case LightGrayHex:
                    return TranslatorExtension.Translate("Light Gray");
                case WhiteHex:
                    return TranslatorExtension.Translate("White");
                default:
                    return string.Empty;
            }
        }
    }
}
