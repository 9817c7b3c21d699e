/*
 * Loads a preview bitmap for a file. It computes a size that fits the requested bounds, opens the
 * thumbnail through an ImageLoader in preview mode and returns its image. An empty path returns
 * null. Any exception is shown in a message box and null is returned.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Common.Core.Models.Image
{
    public class PreviewLoader
    {
        public BitmapSource LoadImage(string pathToFile, Size requestedSize, bool isRawDevelopApply)
        {
            if (string.IsNullOrEmpty(pathToFile))
            {
                return null;
            }

            var destinationSize = ImageLoader.GetSizeToFitImageToRequestedSize(pathToFile, requestedSize);

            ImageLoader loader = new ImageLoader(pathToFile, destinationSize, isRawDevelopApply, isPreview: true);

            try
            {
                loader.OpenThumbnail();
                return loader.GetImage();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

            return null;
        }
    }
}
