using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraTo
{
	public partial class MiplHDR
	{
		/// <summary>
		/// Merges the brackets into one image, the per-pixel mean of the images, and returns it with
		/// the image data of the middle bracket (of an even count the lower one, as ImageInfoModel
		/// takes it). The images must have one size; a file that cannot be read, or a size that
		/// differs, throws an exception whose message is the reader's error code. The stand-in engine neither aligns nor deghosts, so it reports the loading
		/// and merging phases only.
		/// </summary>
		public unsafe Tuple<MiplImage, MiplImageData> MakeHDR(List<string> paths, HDRSettingWrapper settings, ConnectHDRMergingDelegate callback)
		{
			_hdrCallback = callback;
			List<MiplImage> images = new List<MiplImage>();
			try
			{
				HdrMergingCallBack(global::mipl.HDRMergingPhaseName.Loading);
				foreach (string path in paths)
				{
					MiplImageReader reader = new MiplImageReader();
					MiplReaderErrorCode code = reader.OpenImage(path, ImageOpenFlagWrapper.Decode);
					if (code != MiplReaderErrorCode.MIPL_READER_NO_ERROR)
					{
						throw new InvalidOperationException(code.ToString());
					}
					images.Add(reader.GetImage());
				}
				if (images.Count == 0)
				{
					throw new InvalidOperationException(MiplReaderErrorCode.ERROR_IMAGE_NOF_FOUND.ToString());
				}
				HdrMergingCallBack(global::mipl.HDRMergingPhaseName.Merging);
				List<IntPtr> pointers = images.Select(image => (IntPtr)image.GetNativeData()).ToList();
				global::mipl.Image* merged = MiplNative.MergeImages(pointers);
				if (merged == null)
				{
					throw new InvalidOperationException(MiplReaderErrorCode.ERROR_IMAGE_SIZE.ToString());
				}
				MiplImageData middle = images[(images.Count - 1) / 2].GetImageData();
				return Tuple.Create(new MiplImage(new ImageHandle(merged)), middle);
			}
			finally
			{
				_hdrCallback = null;
				foreach (MiplImage image in images)
				{
					image.Dispose();
				}
			}
		}

		/// <summary>
		/// Pairs each path with the exposure of its EXIF (BatchExifData.CalcEV, 0 when unknown) and
		/// orders them from the darkest to the brightest.
		/// </summary>
		public List<KeyValuePair<string, float>> SortPathsByEV(List<string> paths)
		{
			MiplImageReader reader = new MiplImageReader();
			return paths.Select(path =>
			{
				BatchExifData exif = reader.ReadBatchExif(path);
				return new KeyValuePair<string, float>(path, (float)(exif == null ? 0.0 : exif.CalcEV().GetValueOrDefault()));
			}).OrderBy(pair => pair.Value).ToList();
		}
	}
}
