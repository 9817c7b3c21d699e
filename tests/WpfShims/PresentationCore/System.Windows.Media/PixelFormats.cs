// Test helper: stands in for WPF's PixelFormats under Mono.
namespace System.Windows.Media
{
    public static class PixelFormats
    {
        public static PixelFormat Rgb24
        {
            get { return new PixelFormat(24); }
        }

        public static PixelFormat Bgr32
        {
            get { return new PixelFormat(32); }
        }
    }
}
