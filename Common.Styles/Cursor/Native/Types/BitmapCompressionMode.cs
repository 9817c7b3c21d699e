namespace Common.Styles.Cursor.Native.Types
{
    /// <summary>
    /// Backed by uint so it matches the native DWORD biCompression field.
    /// </summary>
    public enum BitmapCompressionMode : uint
    {
        /// <summary>
        /// Only BI_RGB and BI_BITFIELDS describe uncompressed pixel data. BI_JPEG and BI_PNG carry
        /// encoded image bytes instead.
        /// </summary>
        BI_RGB       = 0, // uncompressed format
        BI_RLE8      = 1, // run-length encoded (RLE) format for bitmaps with 8 bpp. The compression format is a two-byte format consisting of a count byte followed by a byte containing a color index.
        BI_RLE4      = 2, // RLE format for bitmaps with 4 bpp. The compression format is a two-byte format consisting of a count byte followed by two word-length color indices
        BI_BITFIELDS = 3, // Specifies that the bitmap is not compressed and that the color table consists of three doubleword color masks that specify the red, green, and blue components, respectively, of each pixel.This is valid when used with 16- and 32-bpp bitmaps.
        BI_JPEG      = 4, // Indicates that the image is a JPEG image.
        BI_PNG       = 5, // Indicates that the image is a PNG image.
    }
}
