using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.TabMenu.Models
{
    /// <summary>
    /// Images for the share windows: the service icon and a small copy of the image.
    /// </summary>
    public static class PrepareImageHelper
    {
        /// <summary>
        /// Loads the icon; missing art gives no icon.
        /// </summary>
        public static ImageSource IconForShare(string uri)
        {
            try
            {
                var icon = new BitmapImage(new Uri(uri, UriKind.Absolute));
                icon.Freeze();
                return icon;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copy of the image whose longer edge is at most maxSize pixels.
        /// </summary>
        public static BitmapSource ConvertToSmallImage(BitmapSource image, int maxSize)
        {
            if (image == null)
            {
                return null;
            }

            double scale = Math.Min(1.0, (double)maxSize / Math.Max(image.PixelWidth, image.PixelHeight));
            var small = new TransformedBitmap(image, new ScaleTransform(scale, scale));
            small.Freeze();
            return small;
        }
    }
}
