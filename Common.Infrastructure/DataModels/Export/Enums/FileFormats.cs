/*
 * Export formats with aliases. Jpg and Tif have their own values, 6 and 8, rather than JPEG's 0 or
 * TIFF's 3.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum FileFormats
    {
        JPEG,
        JPEG_2000,
        PNG,
        TIFF,
        PSD,
        PDF,
        JPEG2000 = JPEG_2000,
        Jpeg = JPEG,
        Jpeg2000 = JPEG_2000,
        Jpg = 6,
        Mipl = 7,
        Png = PNG,
        Tif = 8,
        Tiff = TIFF,
        Webp = 9,
    }
}
