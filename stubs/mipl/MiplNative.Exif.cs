// Stand-in for the native image engine 'mipl': the EXIF reading it did with Exiv2. The stand-in
// reads the EXIF tags that System.Drawing exposes as property items.
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using mipl.Engine;

internal partial class MiplNative
{
	private const int TagMake = 0x010F;
	private const int TagModel = 0x0110;
	private const int TagOrientation = 0x0112;
	private const int TagDateTime = 0x0132;
	private const int TagExposureTime = 0x829A;
	private const int TagFNumber = 0x829D;
	private const int TagExposureProgram = 0x8822;
	private const int TagIsoSpeed = 0x8827;
	private const int TagDateTimeOriginal = 0x9003;
	private const int TagShutterSpeed = 0x9201;
	private const int TagAperture = 0x9202;
	private const int TagExposureBias = 0x9204;
	private const int TagSubjectDistance = 0x9206;
	private const int TagFocalLength = 0x920A;
	private const int TagFocalLength35mm = 0xA405;

	internal static unsafe void FillExifData(mipl.ImageData* image, CyraTo.ExifDataWrapper exifData)
	{
		PixelImage pixels = NativeObjects.Get<PixelImage>(image);
		PropertyItem[] items = pixels.Metadata;
		exifData.IsRaw = pixels.IsRaw;
		string extension = (System.IO.Path.GetExtension(pixels.FileName ?? string.Empty) ?? string.Empty).ToLowerInvariant();
		exifData.IsTiff = extension == ".tif" || extension == ".tiff";
		exifData.DpiX = (int)Math.Round(pixels.DpiX);
		exifData.DpiY = (int)Math.Round(pixels.DpiY);
		exifData.ColorProfile = ToColorProfileEnum(pixels.ColorProfile);
		exifData.CameraName = Text(items, TagMake);
		exifData.CameraModel = Text(items, TagModel);
		exifData.IsApplePhoto = (exifData.CameraName ?? string.Empty).IndexOf("Apple", StringComparison.OrdinalIgnoreCase) >= 0;
		exifData.IsoSpeed = (float)(Number(items, TagIsoSpeed) ?? 0.0);
		exifData.ShutterSpeed = (float)(Number(items, TagExposureTime) ?? 0.0);
		exifData.FNumber = (float)(Number(items, TagFNumber) ?? 0.0);
		exifData.FocalLength = (float)(Number(items, TagFocalLength) ?? 0.0);
		exifData.FocalLength35mm = (float)(Number(items, TagFocalLength35mm) ?? 0.0);
		exifData.EV = (float)(Number(items, TagExposureBias) ?? 0.0);
		exifData.Aperture = (float)(Number(items, TagAperture) ?? 0.0);
		exifData.FocusDistance = (float)(Number(items, TagSubjectDistance) ?? 0.0);
		exifData.MinFocalLength = exifData.FocalLength;
		exifData.MaxFocalLength = exifData.FocalLength;
		exifData.MinShutter = exifData.ShutterSpeed;
		exifData.MaxShutter = exifData.ShutterSpeed;
	}

	/// <summary>
	/// Reads the file's EXIF for batch bracketing; null when the file cannot be read.
	/// </summary>
	internal static CyraTo.BatchExifData ReadBatchExif(string fileName)
	{
		PropertyItem[] items = ImageFiles.ReadMetadata(fileName);
		if (items == null)
		{
			return null;
		}
		CyraTo.BatchExifData data = new CyraTo.BatchExifData();
		data.ExposureBiasValue = Number(items, TagExposureBias);
		data.ISOSpeedRatings = Number(items, TagIsoSpeed);
		data.ExposureProgram = (int?)Number(items, TagExposureProgram);
		data.ExposureTime = Number(items, TagExposureTime);
		data.FocalLength = Number(items, TagFocalLength);
		data.Orientation = (int?)Number(items, TagOrientation);
		data.ShutterSpeedValue = Number(items, TagShutterSpeed);
		data.DateTimeOriginal = Date(items, TagDateTimeOriginal);
		data.Timestamp = Date(items, TagDateTime);
		return data;
	}

	private static PropertyItem Find(PropertyItem[] items, int tag)
	{
		return items == null ? null : Array.Find(items, item => item.Id == tag);
	}

	private static string Text(PropertyItem[] items, int tag)
	{
		PropertyItem item = Find(items, tag);
		return item == null || item.Value == null ? null : Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ');
	}

	/// <summary>
	/// The first value of a SHORT (3), LONG (4), RATIONAL (5), SLONG (9) or SRATIONAL (10) tag.
	/// </summary>
	private static double? Number(PropertyItem[] items, int tag)
	{
		PropertyItem item = Find(items, tag);
		if (item == null || item.Value == null)
		{
			return null;
		}
		byte[] v = item.Value;
		switch (item.Type)
		{
		case 3:
			return v.Length >= 2 ? BitConverter.ToUInt16(v, 0) : (double?)null;
		case 4:
			return v.Length >= 4 ? BitConverter.ToUInt32(v, 0) : (double?)null;
		case 9:
			return v.Length >= 4 ? BitConverter.ToInt32(v, 0) : (double?)null;
		case 5:
		{
			if (v.Length < 8)
			{
				return null;
			}
			uint denominator = BitConverter.ToUInt32(v, 4);
			return denominator == 0 ? (double?)null : (double)BitConverter.ToUInt32(v, 0) / denominator;
		}
		case 10:
		{
			if (v.Length < 8)
			{
				return null;
			}
			int denominator = BitConverter.ToInt32(v, 4);
			return denominator == 0 ? (double?)null : (double)BitConverter.ToInt32(v, 0) / denominator;
		}
		default:
			return null;
		}
	}

	private static DateTime? Date(PropertyItem[] items, int tag)
	{
		DateTime date;
		string text = Text(items, tag);
		return text != null && DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
	}
}
