/*
 * Mirrors the Win32 BITMAPINFOHEADER layout field by field so it can be embedded in BITMAPINFO and
 * passed to CreateDIBSection; the constructor fills a single-plane, uncompressed header.
 */
using System.Runtime.InteropServices;

namespace Common.Styles.Cursor.Native.Types
{
    // Disable warning for unused fields
#pragma warning disable 0169
    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAPINFOHEADER
    {
        public uint biSize;
        public int biWidth;
        /// <summary>
        /// A negative value describes a top-down bitmap, which is how CustomCursor uses it.
        /// </summary>
        public int biHeight;
        public short biPlanes;
        public short biBitCount;
        public BitmapCompressionMode biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;

        public BITMAPINFOHEADER(int width, int height, short bpp)
        {
            // biSize must match the marshalled size of this struct, so it is computed from the
            // layout rather than hard-coded.
            biSize = Init();
            biWidth = width;
            biHeight = height;
            biPlanes = 1;
            biBitCount = bpp;
            biCompression = BitmapCompressionMode.BI_RGB;
            biSizeImage = 0;
            biXPelsPerMeter = 0;
            biYPelsPerMeter = 0;
            biClrUsed = 0;
            biClrImportant = 0;
        }

        private static uint Init()
        {
            return (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER));
        }
    }
#pragma warning restore 0169
}
