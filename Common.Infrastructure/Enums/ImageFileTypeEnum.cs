/*
 * Input image file kinds, from BMP at zero through RAW in consecutive values.
 */
namespace Common.Infrastructure.Enums
{
    public enum ImageFileTypeEnum
    {
        BMP = 0,
        JPEG,
        JPEG2000,
        PNG,
        PSD,
        TIFF,
        RAW
    }
}
