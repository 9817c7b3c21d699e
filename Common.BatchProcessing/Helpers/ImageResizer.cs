using System;
using System.Drawing;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.Helpers
{
    /// <summary>
    /// Works out the export size of an image from the batch resize settings
    /// </summary>
    public static class ImageResizer
    {
        /// <summary>
        /// FitInside keeps the aspect ratio inside width x height, Dimensions takes width x height,
        /// LongEdge and ShortEdge set that edge to width; any other type keeps the original size.
        /// With suppressEnlarge an image is never made larger than the original.
        /// </summary>
        public static Size Resize(ResizeTypes resizeType, Size original, int width, int height, bool suppressEnlarge)
        {
            if (original.Width <= 0 || original.Height <= 0)
            {
                return original;
            }

            double scaleX = (double)width / original.Width;
            double scaleY = (double)height / original.Height;
            Size result;

            if (resizeType == ResizeTypes.FitInside)
            {
                result = Scale(original, Math.Min(scaleX, scaleY));
            }
            else if (resizeType == ResizeTypes.Dimensions || resizeType == ResizeTypes.ExplicitDimensions)
            {
                result = new Size(width, height);
            }
            else if (resizeType == ResizeTypes.LongEdge)
            {
                result = Scale(original, (double)width / Math.Max(original.Width, original.Height));
            }
            else if (resizeType == ResizeTypes.ShortEdge)
            {
                result = Scale(original, (double)width / Math.Min(original.Width, original.Height));
            }
            else
            {
                return original;
            }

            if (suppressEnlarge && (result.Width > original.Width || result.Height > original.Height))
            {
                return original;
            }

            return new Size(Math.Max(1, result.Width), Math.Max(1, result.Height));
        }

        private static Size Scale(Size size, double scale)
        {
            return new Size((int)Math.Round(size.Width * scale), (int)Math.Round(size.Height * scale));
        }
    }
}
