/*
 * Turns a crop mode into a user-facing label: named modes pass through Translate, ratio modes
 * return fixed untranslated "width : height" text, and the square mode combines both.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Crop.Converters
{
    public static class CropModeEnumExtension
    {
        /// <summary>
        /// A bare cropMode.ToString() binds to the enum's instance method, not this extension;
        /// passing the bool, or calling statically, reaches this one. Only Mode_Custom reads
        /// isFullName, picking the longer entry prompt when true.
        /// </summary>
        public static string ToString(this CropModeEnum cropMode, bool isFullName = false)
        {
            switch (cropMode)
            {
                case CropModeEnum.Mode_Free:
                    return "Free".Translate();
                case CropModeEnum.Mode_Original:
                    return "Original".Translate();
                case CropModeEnum.Mode_Transposed:
                    return "Transposed".Translate();
                case CropModeEnum.Mode_FacebookCover:
                    return "Facebook Cover".Translate();
                case CropModeEnum.Mode_FacebookFeed:
                    return "Facebook Feed".Translate();
                case CropModeEnum.Mode_Custom:
                    return isFullName ? "Enter Custom ...".Translate() : "Custom".Translate();


                case CropModeEnum.Mode_16_10:
                    return "16 : 10";
                case CropModeEnum.Mode_16_9:
                    return "16 : 9";
                case CropModeEnum.Mode_11_85:
                    return "11 : 8.5";
                case CropModeEnum.Mode_7_5:
                    return "7 : 5";
                case CropModeEnum.Mode_5_4:
                    return "5 : 4";
                case CropModeEnum.Mode_4_3:
                    return "4 : 3";
                case CropModeEnum.Mode_3_2:
                    return "3 : 2";
                
                case CropModeEnum.Mode_1_1:
                    // The ratio part stays fixed while the word in parentheses is translated.
                    string zz = "1 : 1 (" + "Square".Translate() + ")";
                    return zz;

                case CropModeEnum.Mode_2_3:
                    return "2 : 3";
                case CropModeEnum.Mode_3_4:
                    return "3 : 4";
                case CropModeEnum.Mode_4_5:
                    return "4 : 5";
                case CropModeEnum.Mode_5_7:
                    return "5 : 7";
                case CropModeEnum.Mode_85_11:
                    return "8.5 : 11";
                case CropModeEnum.Mode_9_16:
                    return "9 : 16";
                case CropModeEnum.Mode_10_16:
                    return "10 : 16";

                default:
                    // Takes no arguments, so it is Enum's instance ToString rather than a
                    // recursive call, giving the member name, or the number for an undefined
                    // value.
                    return cropMode.ToString();
                
            }
        }
    }
}
