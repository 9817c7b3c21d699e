/*
 * Crop modes: free, original, transposed, social media and custom, followed by fixed ratios in
 * which each landscape ratio has a portrait mirror. Values follow declaration order.
 */
namespace Common.Infrastructure.Enums
{
    public enum CropModeEnum
    {
        Mode_Free,
        Mode_Original,
        Mode_Transposed,
        Mode_FacebookCover,
        Mode_FacebookFeed,
        Mode_Custom,
        Mode_16_10,
        Mode_16_9,
        Mode_11_85,
        Mode_7_5,
        Mode_5_4,
        Mode_4_3,
        Mode_3_2,
        Mode_1_1,
        Mode_2_3,
        Mode_3_4,
        Mode_4_5,
        Mode_5_7,
        Mode_85_11,
        Mode_9_16,
        Mode_10_16
    }
}
