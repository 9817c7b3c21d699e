using System.Drawing;

namespace CyraTo
{
	/// <summary>
	/// Maps sizes and points between an image and its view turned by an orientation. The turn is
	/// applied first and the mirror after it, in the view's frame.
	/// </summary>
	public static class MiplFlipRotateHelper
	{
		private static bool IsQuarterTurn(ImageOrientationEnum orientation)
		{
			return orientation == ImageOrientationEnum.ROTATE_90 || orientation == ImageOrientationEnum.ROTATE_270 ||
				orientation == ImageOrientationEnum.MIRROR_ROTATE_90 || orientation == ImageOrientationEnum.MIRROR_ROTATE_270;
		}

		/// <summary>
		/// A quarter turn swaps width and height; the other orientations keep the size.
		/// </summary>
		public static Size GetFlipRotateSize(this Size size, ImageOrientationEnum orientation)
		{
			return IsQuarterTurn(orientation) ? new Size(size.Height, size.Width) : size;
		}

		/// <summary>
		/// Maps a point of the image (of the given size) to where it shows after the orientation.
		/// </summary>
		public static Point GetVisualPoint(Point point, Size imageSize, ImageOrientationEnum orientation)
		{
			int w = imageSize.Width;
			int h = imageSize.Height;
			switch (orientation)
			{
			case ImageOrientationEnum.ROTATE_90:
				return new Point(h - point.Y, point.X);
			case ImageOrientationEnum.ROTATE_180:
				return new Point(w - point.X, h - point.Y);
			case ImageOrientationEnum.ROTATE_270:
				return new Point(point.Y, w - point.X);
			case ImageOrientationEnum.MIRROR_HOR:
				return new Point(w - point.X, point.Y);
			case ImageOrientationEnum.MIRROR_VERT:
				return new Point(point.X, h - point.Y);
			case ImageOrientationEnum.MIRROR_ROTATE_90:
				return new Point(point.Y, point.X);
			case ImageOrientationEnum.MIRROR_ROTATE_270:
				return new Point(h - point.Y, w - point.X);
			default:
				return point;
			}
		}

		/// <summary>
		/// The reverse of GetVisualPoint: maps a point seen after the orientation back to the image
		/// (of the given size).
		/// </summary>
		public static Point GetFlipRotatePoint(Point point, Size imageSize, ImageOrientationEnum orientation)
		{
			int w = imageSize.Width;
			int h = imageSize.Height;
			switch (orientation)
			{
			case ImageOrientationEnum.ROTATE_90:
				return new Point(point.Y, h - point.X);
			case ImageOrientationEnum.ROTATE_180:
				return new Point(w - point.X, h - point.Y);
			case ImageOrientationEnum.ROTATE_270:
				return new Point(w - point.Y, point.X);
			case ImageOrientationEnum.MIRROR_HOR:
				return new Point(w - point.X, point.Y);
			case ImageOrientationEnum.MIRROR_VERT:
				return new Point(point.X, h - point.Y);
			case ImageOrientationEnum.MIRROR_ROTATE_90:
				return new Point(point.Y, point.X);
			case ImageOrientationEnum.MIRROR_ROTATE_270:
				return new Point(w - point.Y, h - point.X);
			default:
				return point;
			}
		}

		/// <summary>
		/// Maps an update rectangle of the image to the rectangle it covers in the view turned by
		/// the orientation, whose size is given.
		/// </summary>
		public static Rectangle GeVisualUpdateRect(Rectangle rect, Size visualSize, ImageOrientationEnum orientation)
		{
			Size imageSize = GetFlipRotateSize(visualSize, orientation);
			Point first = GetVisualPoint(new Point(rect.Left, rect.Top), imageSize, orientation);
			Point second = GetVisualPoint(new Point(rect.Right, rect.Bottom), imageSize, orientation);
			return Rectangle.FromLTRB(System.Math.Min(first.X, second.X), System.Math.Min(first.Y, second.Y), System.Math.Max(first.X, second.X), System.Math.Max(first.Y, second.Y));
		}
	}
}
