namespace Cropping.Enums
{
    /// <summary>
    /// Crop aspect ratios the crop control can hold. Names give width_height, so Ratio_2_3 is the
    /// transposed form of Ratio_3_2, and Ratio_11_85 stands for 11:8.5. Ratio_Free keeps no ratio.
    /// </summary>
    public enum CropRatioEnum
    {
        Ratio_Free,
        Ratio_Original,
        Ratio_Transposed,
        Ratio_FacebookCover,
        Ratio_FacebookFeed,
        Ratio_Custom,
        Ratio_16_10,
        Ratio_16_9,
        Ratio_11_85,
        Ratio_7_5,
        Ratio_5_4,
        Ratio_4_3,
        Ratio_3_2,
        Ratio_1_1,
        Ratio_2_3,
        Ratio_3_4,
        Ratio_4_5,
        Ratio_5_7,
        Ratio_85_11,
        Ratio_9_16,
        Ratio_10_16
    }
}
