using System;
using System.Windows;
using Aurora.Core.Documents;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;

namespace Editor
{
    /// <summary>
    /// The control settings of a painting module's image view. The view hands its drags in
    /// fractions of the image (CoordinateSystemEnum.Image); the modules paint in image pixels, so
    /// each point is scaled by the current image's pixel size on its way to them.
    /// </summary>
    public static class PaintingViewSettings
    {
        public static ControlSettings Create(Action<Point> startDraw, Action<Point> drawing, Action stopDraw)
        {
            Func<Point, Point> toPixels = point =>
            {
                System.Drawing.Size size = AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImageStorage.ImageState.GetImageSize();
                return new Point(point.X * size.Width, point.Y * size.Height);
            };
            return new ControlSettings
            {
                ControlType = NavigationToViewEnum.BrushViewer,
                CoordinateSystem = CoordinateSystemEnum.Image,
                StartDraw = point => startDraw(toPixels(point)),
                Drawing = point => drawing(toPixels(point)),
                StopDraw = stopDraw
            };
        }
    }
}
