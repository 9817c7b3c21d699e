// Test helper: stands in for WPF's PixelFormat under Mono.
namespace System.Windows.Media
{
    public struct PixelFormat
    {
        private readonly int _bitsPerPixel;

        internal PixelFormat(int bitsPerPixel)
        {
            _bitsPerPixel = bitsPerPixel;
        }

        public int BitsPerPixel
        {
            get { return _bitsPerPixel; }
        }
    }
}
