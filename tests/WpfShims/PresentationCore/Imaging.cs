// Test helper: stands in for WPF's imaging types under Mono (see PresentationCore.csproj).
namespace System.Windows.Media
{
    public abstract class ImageSource : Freezable
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public abstract int PixelWidth { get; }

        public abstract int PixelHeight { get; }

        /// <summary>
        /// Copies the pixels, row by row, into an array of bytes.
        /// </summary>
        public abstract void CopyPixels(Array pixels, int stride, int offset);

        /// <summary>
        /// Mono's Freezable cannot clone; the stand-in bitmaps never change, so a shallow copy
        /// serves.
        /// </summary>
        public new BitmapSource Clone()
        {
            return (BitmapSource)MemberwiseClone();
        }

        public static BitmapSource Create(int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat pixelFormat, BitmapPalette palette, IntPtr buffer, int bufferSize, int stride)
        {
            return new CachedBitmap(pixelWidth, pixelHeight, pixelFormat, buffer, bufferSize, stride);
        }

        public static BitmapSource Create(int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat pixelFormat, BitmapPalette palette, Array pixels, int stride)
        {
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                return Create(pixelWidth, pixelHeight, dpiX, dpiY, pixelFormat, palette, handle.AddrOfPinnedObject(), stride * pixelHeight, stride);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Mono's Freezable cannot freeze, so neither can a bitmap here.
        /// </summary>
        protected override bool FreezeCore(bool isChecking)
        {
            return false;
        }
    }
}
