using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	public partial class MiplImage
	{
		/// <summary>
		/// Daylight, the white balance of an image that carries no as-shot white balance.
		/// </summary>
		private const float NeutralTemperature = 6500f;

		/// <summary>
		/// Restores an image from GetCompressedData's bytes.
		/// </summary>
		public unsafe MiplImage(List<byte> compressedData)
		{
			this._image = new ImageHandle(MiplNative.DecompressImage(compressedData));
		}

		internal unsafe global::mipl.ImageData* GetNativeData()
		{
			return (global::mipl.ImageData*)this._image.op_MemberSelection();
		}

		public unsafe Size GetSize()
		{
			return new Size(MiplNative.GetImageWidth(GetNativeData()), MiplNative.GetImageHeight(GetNativeData()));
		}

		public BitmapSource GetImage()
		{
			Size size = GetSize();
			return GetThumbnail(size);
		}

		/// <summary>
		/// The pixels shared with this image, in a wrapper of their own.
		/// </summary>
		public unsafe MiplImageData GetImageData()
		{
			return new MiplImageData(new ImageDataHandle((global::mipl.ImageData*)MiplNative.ShareObject(GetNativeData())));
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool GetIsRaw()
		{
			return MiplNative.IsImageRaw(GetNativeData());
		}

		public unsafe ExifDataWrapper GetExifData()
		{
			ExifDataWrapper exifData = new ExifDataWrapper();
			MiplNative.FillExifData(GetNativeData(), exifData);
			return exifData;
		}

		/// <summary>
		/// The image scaled to the size; a side of zero or less follows the image's aspect.
		/// </summary>
		public unsafe BitmapSource GetThumbnail(Size size)
		{
			return MiplImageData.ToBitmapSource(GetNativeData(), size);
		}

		/// <summary>
		/// The stand-in engine develops no RAW data, so this is the plain thumbnail.
		/// </summary>
		public BitmapSource GetThumbnailWithRawDevelop(Size size)
		{
			return GetThumbnail(size);
		}

		public unsafe List<byte> GetCompressedData()
		{
			return MiplNative.CompressImage(GetNativeData());
		}

		/// <summary>
		/// The default of an effect parameter for this image. The stand-in engine reads nothing
		/// image-specific (such as a RAW file's as-shot values), so it is the effect's own default;
		/// 0 for a parameter the engine does not know.
		/// </summary>
		public float GetImageSpecificDefaultParameter(string nameEffect, string nameParameter)
		{
			return MiplNative.GetDefaultParameterValue(nameEffect, nameParameter);
		}

		/// <summary>
		/// The as-shot white balance: the stand-in reads none from RAW data, so every image is
		/// neutral daylight.
		/// </summary>
		public TemperatureTintData GetTemperatureTintForImage()
		{
			return new TemperatureTintData { Temperature = NeutralTemperature, Tint = 0f };
		}

		/// <summary>
		/// The white balance that makes the pixel at the point neutral; null outside the image.
		/// </summary>
		public unsafe TemperatureTintData GetTemperatureTintForImagePoint(Point point)
		{
			Size size = GetSize();
			if (point.X < 0 || point.Y < 0 || point.X >= size.Width || point.Y >= size.Height)
			{
				return null;
			}
			float* pixel = MiplNative.GetImageColorVector(GetNativeData()) + ((long)point.Y * size.Width + point.X) * 3;
			return GetTemperatureTintForImagePixel(new PixelRGBFloat { R = pixel[0], G = pixel[1], B = pixel[2] });
		}

		/// <summary>
		/// The white balance that makes the pixel neutral: a warm pixel (more red than blue) asks
		/// for a lower temperature, a green one for a positive (magenta) tint.
		/// </summary>
		public TemperatureTintData GetTemperatureTintForImagePixel(PixelRGBFloat pixel)
		{
			if (pixel == null)
			{
				return null;
			}
			const float epsilon = 1e-4f;
			double ratio = (pixel.B + epsilon) / (pixel.R + epsilon);
			double temperature = Math.Min(Math.Max(NeutralTemperature * Math.Pow(ratio, 1.5), 2000.0), 25000.0);
			double average = (pixel.R + pixel.B) / 2.0 + epsilon;
			double tint = Math.Min(Math.Max(100.0 * (pixel.G - average) / average, -150.0), 150.0);
			return new TemperatureTintData { Temperature = (float)temperature, Tint = (float)tint };
		}
	}
}
