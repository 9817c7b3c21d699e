using System.Drawing;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Converts the crop between the editor and the document file. The file keeps the crop
    /// rectangle with its origin at the image's bottom-left corner and the rotation
    /// counter-clockwise; the editor has the origin at the top-left and turns clockwise.
    /// </summary>
    public static class CropDataConverter
    {
        public static double AngleConvertToDocument(double angle)
        {
            return -angle;
        }

        public static double AngleConvertFromDocument(double angle)
        {
            return -angle;
        }

        /// <summary>
        /// The crop rectangle stays upright in the rotated image, so the angle does not move its
        /// corner; only the vertical axis is flipped.
        /// </summary>
        public static Point CropLocationToDocument(double angle, Point location, Size imageSize, Size cropSize)
        {
            return new Point(location.X, imageSize.Height - location.Y - cropSize.Height);
        }

        public static Point CropLocationFromDocument(double angle, Point location, Size imageSize, Size cropSize)
        {
            return new Point(location.X, imageSize.Height - location.Y - cropSize.Height);
        }

        /// <summary>
        /// Centre of the crop rectangle; odd sizes lose half a pixel to integer division.
        /// </summary>
        public static Point GetCenterCrop(Size cropSize, Point location)
        {
            return new Point(location.X + cropSize.Width / 2, location.Y + cropSize.Height / 2);
        }
    }
}
