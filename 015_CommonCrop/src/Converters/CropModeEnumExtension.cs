using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Crop.Converters
{
    public static class CropModeEnumExtension
    {
        /// <summary>
        /// Gives the display label for a mode. Because the name matches object.ToString, a plain
        /// cropMode.ToString() call still picks the enum's own method, so it must be called with
        /// the isFullName argument or as a static call.
        /// </summary>
        public static string ToString(this CropModeEnum cropMode, bool isFullName = false)
        {
            switch (cropMode)
            {
                case CropModeEnum.Free:
                    return "Free".Translate();
                case CropModeEnum.Original:
                    return "Original".Translate();
                case CropModeEnum.Transposed:
                    return "Transposed".Translate();
                case CropModeEnum.FacebookCover:
                    return "Facebook Cover".Translate();
                case CropModeEnum.FacebookFeed:
                    return "Facebook Feed".Translate();
                case CropModeEnum.Custom:
                    // The full name is the longer label shown where a custom size is entered.
                    return isFullName ? "Enter Custom ...".Translate() : "Custom".Translate();


                // Ratio labels are not translated because they are numbers; only the word Square
                // is.
                case CropModeEnum.Ratio16_10:
                    return "16 : 10";
                case CropModeEnum.Ratio16_9:
                    return "16 : 9";
                case CropModeEnum.Ratio11_8_5:
                    return "11 : 8.5";
                case CropModeEnum.Ratio7_5:
                    return "7 : 5";
                case CropModeEnum.Ratio5_4:
                    return "5 : 4";
                case CropModeEnum.Ratio4_3:
                    return "4 : 3";
                case CropModeEnum.Ratio3_2:
                    return "3 : 2";
                
                case CropModeEnum.Ratio1_1:
                    string zz = "1 : 1 (" + "Square".Translate() + ")";
                    return zz;

                case CropModeEnum.Ratio2_3:
                    return "2 : 3";
                case CropModeEnum.Ratio3_4:
                    return "3 : 4";
                case CropModeEnum.Ratio4_5:
                    return "4 : 5";
                case CropModeEnum.Ratio5_7:
                    return "5 : 7";
                case CropModeEnum.Ratio8_5_11:
                    return "8.5 : 11";
                case CropModeEnum.Ratio9_16:
                    return "9 : 16";
                case CropModeEnum.Ratio10_16:
                    return "10 : 16";

                // Any mode not listed falls back to the enum member name, which is not translated.
                default:
                    // This uses the enum's own ToString, not this method, so it does not recurse.
                    return cropMode.ToString();
                
            }
        }
    }
}
