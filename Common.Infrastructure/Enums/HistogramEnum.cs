/*
 * Histogram channel bit flags. Mix is 23, which sets bits 1, 2, 4 and 16, so it does not include
 * Gray's 8. CurveMix is a separate bit, 32.
 */
namespace Common.Infrastructure.Enums
{
    public enum HistogramEnum
    {
        HistogramTypeRed = 1,
        HistogramTypeGreen = 2,
        HistogramTypeBlue = 4,
        HistogramTypeGray = 8,
        HistogramTypeMix = 23,
        None = 0,
        Red = HistogramTypeRed,
        Green = HistogramTypeGreen,
        Blue = HistogramTypeBlue,
        Gray = HistogramTypeGray,
        Mix = HistogramTypeMix,
        CurveMix = 32,
    }
}
