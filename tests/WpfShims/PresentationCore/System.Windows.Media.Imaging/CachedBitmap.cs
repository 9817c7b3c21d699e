// Test helper: stands in for WPF's CachedBitmap under Mono: keeps a copy of the pixel buffer.
using System.Runtime.InteropServices;

namespace System.Windows.Media.Imaging
{
    public sealed class CachedBitmap : BitmapSource
    {
        private readonly int _width;

        private readonly int _height;

        private readonly int _stride;

        private readonly byte[] _pixels;

        /// <summary>
        /// Copies the source rows into a tightly packed array, so the stride given here only steps
        /// through the source buffer.
        /// </summary>
        internal CachedBitmap(int pixelWidth, int pixelHeight, PixelFormat pixelFormat, IntPtr buffer, int bufferSize, int stride)
        {
            _width = pixelWidth;
            _height = pixelHeight;
            // Rounds the row's bits up to whole bytes: 5 pixels at 24 bits give (120 + 7) / 8 = 15
            // bytes.
            _stride = (pixelWidth * pixelFormat.BitsPerPixel + 7) / 8;
            _pixels = new byte[_stride * pixelHeight];
            for (int y = 0; y < pixelHeight; y++)
            {
                // A source row starts at y * stride and its copy at y * _stride, so source bytes
                // past _stride in each row are dropped.
                Marshal.Copy(buffer + y * stride, _pixels, y * _stride, _stride);
            }
        }

        public override int PixelWidth
        {
            get { return _width; }
        }

        public override int PixelHeight
        {
            get { return _height; }
        }

        public override void CopyPixels(Array pixels, int stride, int offset)
        {
            for (int y = 0; y < _height; y++)
            {
                // Buffer.BlockCopy counts offset and stride in bytes, so they match elements only
                // for a byte array.
                Buffer.BlockCopy(_pixels, y * _stride, pixels, offset + y * stride, _stride);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            // The shallow clone shares the pixel array, which nothing writes after construction.
            return (Freezable)MemberwiseClone();
        }
    }
}
