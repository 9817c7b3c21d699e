/*
 * Converts between display positions and image pixel positions for a zoomed, panned image shown in
 * a grid. Every method uses the same offset on each axis. When the scaled image is larger than the
 * grid, the first visible pixel is (imageSize*scale - gridSize)/(2*scale) minus the pan position;
 * when the image fits, the offset is zero. Mouse positions are multiplied by DpiScale before
 * dividing by scale, while the grid size is used as already DPI-scaled.
 */
using System;
using System.Drawing;
using System.Windows;
using Common.Core.Models.Image;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Common.Core.Models.Zoom
{
    public class PartImageCalculateModel
    {
        private ImageStateInfo _imageStateInfo;

        public PartImageCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// Returns the visible pixel region. Example: a 4000-pixel-wide image at scale 0.5 in a
        /// 1000-wide grid with pan X 0 gives x=(2000-1000)/1=1000 and width=1000/0.5=2000, so
        /// pixels 1000 to 3000.
        /// </summary>
        public Rectangle GetVisibleImageRect(double scale, Point currentPosition)
        {
            // With scale zero, or a grid not larger than one unit in each dimension, the whole
            // image counts as visible; this also keeps the divisions below away from zero.
            if(!IsImageStateInfoInit(scale))
                return new Rectangle(0, 0, _imageStateInfo.ImagePixelSize.Width, _imageStateInfo.ImagePixelSize.Height);

            int x = 0;
            int width = _imageStateInfo.ImagePixelSize.Width;
            // Rounded values are compared here, so an overflow smaller than half a unit leaves the
            // full width in place.
            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Width * scale) > (int) Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width))
            {
                x = (int)Math.Round((_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) - currentPosition.X);
                width = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width / scale);
            }

            int y = 0;
            int height = _imageStateInfo.ImagePixelSize.Height;
            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Height * scale) > (int) Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height))
            {
                y = (int)Math.Round((_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) - currentPosition.Y);
                height = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height / scale);
            }
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Maps a mouse position to a whole pixel, rounded to the nearest; the result is not
        /// clamped to the image bounds.
        /// </summary>
        public System.Drawing.Point GetImagePointInPixel(double scale, Point currentPosition, Point mousePosition)
        {
            double x = 0;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {

				x = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) - currentPosition.X;
            }
            double y = 0;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
				y = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale)  - currentPosition.Y;
            
            }

	        int clipImageX = (int) Math.Round(x + mousePosition.X * _imageStateInfo.DpiScale / scale);
	        int clipImageY = (int) Math.Round(y + mousePosition.Y * _imageStateInfo.DpiScale / scale);

            return new System.Drawing.Point(clipImageX , clipImageY);
        }

        public Point GetPixelPointFromImagePoint(double scale, Point currentPosition, Point imagePoint)
        {
            double left = 0;

            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                left = (((_imageStateInfo.ImagePixelSize.Width * scale) - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale)) - currentPosition.X;
            }

            double top = 0;

            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                top = ((_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale)) - currentPosition.Y;
            }

            // Inverse of GetImagePoint: the fraction becomes pixels, the visible offset is
            // subtracted, and the result is scaled to display units by dividing by DpiScale and
            // multiplying by scale.
            double screenPointX = (imagePoint.X * _imageStateInfo.ImagePixelSize.Width - left) / (_imageStateInfo.DpiScale) * scale;
            double screenPointY = (imagePoint.Y * _imageStateInfo.ImagePixelSize.Height - top) / (_imageStateInfo.DpiScale) * scale;

            return new Point(screenPointX, screenPointY);
        }

        /// <summary>
        /// Returns the mouse position as fractions of the image size. With a 4000-wide image at
        /// scale 0.5 in a 1000 grid, pan 0, DpiScale 1 and mouse X 500, x=1000+500/0.5=2000, which
        /// gives 0.5.
        /// </summary>
        public Point GetImagePoint(double scale, Point currentPosition, Point mousePosition)
        {
            double x = 0;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                x = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width)/(2*scale) - currentPosition.X;
            }
            double y = 0;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                y = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2*scale) - currentPosition.Y;
            }

            x += mousePosition.X * _imageStateInfo.DpiScale / scale;
            y += mousePosition.Y * _imageStateInfo.DpiScale / scale;

            return new Point(x / (_imageStateInfo.ImagePixelSize.Width), y / (_imageStateInfo.ImagePixelSize.Height));
        }

        /// <summary>
        /// Display size of the image area on each axis: the grid size where the scaled image
        /// overflows, otherwise the scaled size. A 1000-pixel image at 0.5 in an 800 grid gives
        /// 500.
        /// </summary>
        public Size GetPartImageSize(double scale)
        {
            // A grid with a zero dimension yields Size.Empty.
            if (_imageStateInfo.ImagesGridSizeWithDpiScale.Width == 0 || _imageStateInfo.ImagesGridSizeWithDpiScale.Height == 0)
                return Size.Empty;

            var resultWidth = _imageStateInfo.ImagesGridSizeWithDpiScale.Width;
            var resultHeight = _imageStateInfo.ImagesGridSizeWithDpiScale.Height;

            if (_imageStateInfo.ImagePixelSize.Width*scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                resultWidth = _imageStateInfo.ImagePixelSize.Width*scale;
            }
            if (_imageStateInfo.ImagePixelSize.Height*scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                resultHeight = _imageStateInfo.ImagePixelSize.Height * scale;
            }
            return new Size(resultWidth, resultHeight);
        }

        private bool IsImageStateInfoInit(double scale)
        {
            return scale != 0 && _imageStateInfo.ImagesGridSizeWithDpiScale.Width > 1 && _imageStateInfo.ImagesGridSizeWithDpiScale.Height > 1;
        }
    }
}
