using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	public partial class MiplImageData
	{
		internal unsafe global::mipl.ImageData* GetNativeData()
		{
			return this._imageData.op_MemberSelection();
		}

		/// <summary>
		/// The image scaled to the size; a side of zero or less follows the image's aspect.
		/// </summary>
		public unsafe BitmapSource GetImage(Size size)
		{
			return ToBitmapSource(GetNativeData(), size);
		}

		/// <summary>
		/// The pixels of the rectangle, row by row; pixels outside the image are left out.
		/// </summary>
		public unsafe IEnumerable<ColorData> GetPixels(Rectangle rect)
		{
			int width = GetWidth();
			rect.Intersect(new Rectangle(0, 0, width, GetHeight()));
			List<ColorData> pixels = new List<ColorData>(System.Math.Max(rect.Width * rect.Height, 0));
			float* data = MiplNative.GetImageColorVector(GetNativeData());
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					float* pixel = data + ((long)y * width + x) * 3;
					PixelRGBFloat value = new PixelRGBFloat { R = pixel[0], G = pixel[1], B = pixel[2] };
					pixels.Add(new ColorData(System.Windows.Media.Color.FromRgb(ToByte(value.R), ToByte(value.G), ToByte(value.B)), value));
				}
			}
			return pixels;
		}

		private static byte ToByte(float value)
		{
			return (byte)System.Math.Min(System.Math.Max(value * 255f + 0.5f, 0f), 255f);
		}

		/// <summary>
		/// An Rgb24 bitmap of the image data scaled to the size (see ConvertImageHelper).
		/// </summary>
		internal static unsafe BitmapSource ToBitmapSource(global::mipl.ImageData* data, Size size)
		{
			Size imageSize = new Size(MiplNative.GetImageWidth(data), MiplNative.GetImageHeight(data));
			size = FitSize(imageSize, size);
			byte[] pixels = MiplNative.GetImageRgb24(data, size.Width, size.Height);
			int dpi = (int)MiplNative.GetImageDpi(data);
			fixed (byte* bytes = pixels)
			{
				return new ConvertImageHelper().ConvertImage((global::mipl.Rgb24Pixel*)bytes, size.Width, size.Height, dpi > 0 ? dpi : 96, dpi > 0 ? dpi : 96);
			}
		}

		/// <summary>
		/// A side of zero or less follows the image's aspect; both so keep the image's size.
		/// </summary>
		internal static Size FitSize(Size imageSize, Size size)
		{
			if (size.Width <= 0 && size.Height <= 0)
			{
				return imageSize;
			}
			if (size.Width <= 0)
			{
				size.Width = System.Math.Max(1, (int)System.Math.Round((double)imageSize.Width * size.Height / System.Math.Max(imageSize.Height, 1)));
			}
			if (size.Height <= 0)
			{
				size.Height = System.Math.Max(1, (int)System.Math.Round((double)imageSize.Height * size.Width / System.Math.Max(imageSize.Width, 1)));
			}
			return size;
		}
	}
}
