// Test helper: stands in for WPF's BitmapImage under Mono.
namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Keeps the address it is made from; nothing decodes images under Mono, so reading its pixels
    /// is not supported.
    /// </summary>
    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }

        public override int PixelWidth
        {
            get { throw new NotSupportedException("Images are not decoded under Mono."); }
        }

        public override int PixelHeight
        {
            get { throw new NotSupportedException("Images are not decoded under Mono."); }
        }

        public override void CopyPixels(Array pixels, int stride, int offset)
        {
            throw new NotSupportedException("Images are not decoded under Mono.");
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BitmapImage(UriSource);
        }
    }
}
