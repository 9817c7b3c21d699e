/*
 * Computes and clamps the pan position of a zoomed image, measured in image pixels from a centred
 * view. A position comes either from a mouse drag (MoveImage) or from keeping a chosen pixel under
 * the cursor while zooming (ZoomImageToPoint). Both pass through CheckPositionImage, which limits
 * each axis to plus or minus half the scaled image's overflow past the grid, and forces zero where
 * the image fits.
 */
using System.Drawing;
using System.Windows;
using Common.Core.Models.Image;
using Point = System.Windows.Point;

namespace Common.Core.Models.Zoom
{
    public class ZoomPositionCalculateModel
    {
        private ImageStateInfo _imageStateInfo;

        public ZoomPositionCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        public Point ZoomImageToPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
        {
            Point newPosition = GetImagePositionByPixelPoint(scale, pixelPoint, pixelPosition);
            return CheckPositionImage(newPosition, scale);
        }

        /// <summary>
        /// A drag offset is converted to image pixels by multiplying by DpiScale and dividing by
        /// scale; 100 units at scale 2 and DpiScale 1 move the position by 50.
        /// </summary>
        public Point MoveImage(Vector offset, Point currentPosition, double scale)
		{
			Point newPosition = new Point(
								(currentPosition.X) + ((offset.X * _imageStateInfo.DpiScale) / (scale)),
								(currentPosition.Y) + ((offset.Y * _imageStateInfo.DpiScale) / (scale)));
			return CheckPositionImage(newPosition, scale);
		}

        /// <summary>
        /// Solves the pixel mapping in PartImageCalculateModel for the pan position, so that
        /// pixelPoint lands under pixelPosition; axes where the image fits get zero.
        /// </summary>
        public Point GetImagePositionByPixelPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
		{
			double x = 0;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
			{
                x = ((_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale)) + (pixelPosition.X * _imageStateInfo.DpiScale) / scale - pixelPoint.X;
			}
			double y = 0;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
			{
                y = ((_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) + (pixelPosition.Y * _imageStateInfo.DpiScale) / scale) - pixelPoint.Y;
			}
			return new Point(x, y);
		}

		/// <summary>
		/// True when the scaled image exceeds the grid on at least one axis.
		/// </summary>
		public bool IsCanMoveImage(double scale)
		{
		    return _imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width ||
		           _imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height;
		}

        public Point CheckPositionImage(Point position, double scale)
		{
			var newPosition = new Point(position.X, position.Y);

			// Half the overflow in image pixels. A 4000 image at 0.5 in a 1000 grid gives 1000, so
			// X is held to -1000 through 1000. The value is negative when the image fits, which is
			// why those axes are set to zero instead.
			double WidthMargin = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale);
			double HeigthMargin = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale);

			// When the scaled size equals the grid exactly, the margin is zero, so the clamping
			// below also yields zero.
			if (_imageStateInfo.ImagePixelSize.Width * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
			{
				newPosition.X = 0;
			}
			else
			{
				if (newPosition.X > WidthMargin)
				{
					newPosition.X = WidthMargin;
				}
				if (newPosition.X < -WidthMargin)
				{
					newPosition.X = -WidthMargin;
				}
			}
			if (_imageStateInfo.ImagePixelSize.Height * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
			{
				newPosition.Y = 0;
			}
			else
			{
				if (newPosition.Y > HeigthMargin)
				{
					newPosition.Y = HeigthMargin;
				}
				if (newPosition.Y < -HeigthMargin)
				{
					newPosition.Y = -HeigthMargin;
				}
			}
			return newPosition;
		}
	}
}
