using System;
using System.Windows;
using Cropping.Enums;

namespace Cropping.Models
{
    /// <summary>
    /// Turns a crop with a fixed ratio between landscape and portrait while one of its corners is
    /// dragged: once the pointer has crossed the diagonal through the crop center, the crop is
    /// better turned than resized.
    /// </summary>
    public class TurnCrop
    {
        private readonly double _pixelToUnitRatio;

        public TurnCrop(bool isInvert, RectPointEnum resizingPoint, double pixelToUnitRatio)
        {
            IsInvert = isInvert;
            ResizingPoint = resizingPoint;
            _pixelToUnitRatio = pixelToUnitRatio;
        }

        public bool IsInvert { get; set; }

        /// <summary>
        /// The dragged corner; None for an edge.
        /// </summary>
        public RectPointEnum ResizingPoint { get; private set; }

        public static RectPointEnum ResizingCropCorner(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            if (verticalAlignment == VerticalAlignment.Top)
            {
                if (horizontalAlignment == HorizontalAlignment.Left)
                    return RectPointEnum.TopLeft;
                if (horizontalAlignment == HorizontalAlignment.Right)
                    return RectPointEnum.TopRight;
            }
            else if (verticalAlignment == VerticalAlignment.Bottom)
            {
                if (horizontalAlignment == HorizontalAlignment.Left)
                    return RectPointEnum.BottomLeft;
                if (horizontalAlignment == HorizontalAlignment.Right)
                    return RectPointEnum.BottomRight;
            }

            return RectPointEnum.None;
        }

        /// <summary>
        /// Only a fixed ratio whose shape changes when turned can be turned: not Free, not a
        /// square.
        /// </summary>
        public static bool IsNeedCheckInvert(CropRatioEnum cropRatio, double widthToHeightRatio)
        {
            if (cropRatio == CropRatioEnum.Ratio_Free || cropRatio == CropRatioEnum.Ratio_1_1)
                return false;

            return !double.IsNaN(widthToHeightRatio) && Math.Abs(widthToHeightRatio - 1.0) > double.Epsilon;
        }

        /// <summary>
        /// True when the pointer, seen from the crop center, lies past the diagonal on the side of
        /// the other orientation by more than one image pixel: further up or down than sideways
        /// for a landscape crop, further sideways for a portrait one.
        /// </summary>
        public bool IsNeedTurn(Point cropLocation, Size cropSize, Point mousePosition)
        {
            var center = new Point(cropLocation.X + cropSize.Width / 2, cropLocation.Y + cropSize.Height / 2);
            var horizontal = Math.Abs(mousePosition.X - center.X);
            var vertical = Math.Abs(mousePosition.Y - center.Y);
            var threshold = _pixelToUnitRatio > 0 ? 1 / _pixelToUnitRatio : 0;

            if (cropSize.Width > cropSize.Height)
                return vertical - horizontal > threshold;

            return horizontal - vertical > threshold;
        }

        /// <summary>
        /// Puts the pointer on the dragged corner of the turned crop, so that the drag goes on
        /// from the handle.
        /// </summary>
        public void SetNewCursorPosition(Point cropLocation, Size cropSize, UIElement relativeTo)
        {
            Point corner;
            switch (ResizingPoint)
            {
                case RectPointEnum.TopLeft:
                    corner = cropLocation;
                    break;
                case RectPointEnum.TopRight:
                    corner = new Point(cropLocation.X + cropSize.Width, cropLocation.Y);
                    break;
                case RectPointEnum.BottomLeft:
                    corner = new Point(cropLocation.X, cropLocation.Y + cropSize.Height);
                    break;
                case RectPointEnum.BottomRight:
                    corner = new Point(cropLocation.X + cropSize.Width, cropLocation.Y + cropSize.Height);
                    break;
                default:
                    return;
            }

            if (relativeTo == null || PresentationSource.FromVisual(relativeTo) == null)
                return;

            var screenPoint = relativeTo.PointToScreen(corner);
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)Math.Round(screenPoint.X), (int)Math.Round(screenPoint.Y));
        }
    }
}
