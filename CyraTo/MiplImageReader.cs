using System.Collections.Generic;
using System.Drawing;

namespace CyraTo
{
	/// <summary>
	/// Opens image files into MiplImage and writes images to files through the engine's reader.
	/// </summary>
	public class MiplImageReader
	{
		private MiplImage _image;

		/// <summary>
		/// Reads the whole file; GetImage then hands out the image.
		/// </summary>
		public unsafe MiplReaderErrorCode OpenImage(string fileName, ImageOpenFlagWrapper flags)
		{
			int error;
			global::mipl.Image* image = MiplNative.ReadImageFile(fileName, out error);
			_image = image == null ? null : new MiplImage(new ImageHandle(image));
			return (MiplReaderErrorCode)error;
		}

		/// <summary>
		/// Reads the file scaled to the requested size; a side of zero or less follows the image's
		/// aspect, and an empty size keeps the image's own.
		/// </summary>
		public unsafe MiplReaderErrorCode OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flags)
		{
			MiplReaderErrorCode code = OpenImage(fileName, flags);
			if (code == MiplReaderErrorCode.MIPL_READER_NO_ERROR && (requestedSize.Width > 0 || requestedSize.Height > 0))
			{
				MiplImage full = _image;
				_image = new MiplImage(new ImageHandle(MiplNative.SampleImage(full.GetNativeData(), Rectangle.Empty, requestedSize.Width, requestedSize.Height)));
				full.Dispose();
			}
			return code;
		}

		public MiplImage GetImage()
		{
			return _image;
		}

		/// <summary>
		/// The file's image scaled to the requested size, or null when it cannot be read.
		/// </summary>
		public MiplImage OpenThumbnail(string fileName, Size requestedSize)
		{
			if (OpenImage(fileName, requestedSize, ImageOpenFlagWrapper.Preview) != MiplReaderErrorCode.MIPL_READER_NO_ERROR)
			{
				return null;
			}
			return _image;
		}

		/// <summary>
		/// Size.Empty when the file cannot be read.
		/// </summary>
		public Size GetImageSize(string fileName)
		{
			return MiplNative.ReadImageFileSize(fileName);
		}

		/// <summary>
		/// Bits per channel; 0 when the file cannot be read.
		/// </summary>
		public int GetColorDepth(string fileName)
		{
			return MiplNative.ReadImageFileColorDepth(fileName);
		}

		/// <summary>
		/// The reader loads a file in one step, so there is no load in progress to cancel.
		/// </summary>
		public void CancelLoad(string fileName)
		{
		}

		public void CancelAllTasks()
		{
		}

		/// <summary>
		/// Writes the image to parameters.FileName in the format of its extension; false when the
		/// engine cannot write the file type or the file.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool WriteImageToFile(MiplImage image, MiplExportParameters parameters)
		{
			if (image == null || parameters == null || !CanWrite(parameters.FileType))
			{
				return false;
			}
			return MiplNative.WriteImageFile(image.GetNativeData(), parameters.FileName, parameters.Quality);
		}

		/// <summary>
		/// None of the formats the engine writes keeps layers, so the top layer (the last) is
		/// written.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool WriteImageToFile(List<MiplImage> layers, MiplExportParameters parameters)
		{
			if (layers == null || layers.Count == 0)
			{
				return false;
			}
			return WriteImageToFile(layers[layers.Count - 1], parameters);
		}

		/// <summary>
		/// Null when the file cannot be read.
		/// </summary>
		public BatchExifData ReadBatchExif(string fileName)
		{
			return MiplNative.ReadBatchExif(fileName);
		}

		private static bool CanWrite(ExportFileTypeEnum fileType)
		{
			global::mipl.ExportFileType type = MiplNative.ToExportFileType(fileType);
			return type != global::mipl.ExportFileType.JP2 && type != global::mipl.ExportFileType.PDF && type != global::mipl.ExportFileType.PSD;
		}
	}
}
