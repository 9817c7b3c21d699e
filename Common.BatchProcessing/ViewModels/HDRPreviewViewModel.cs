/*
 * Extends a preview with the file's Exif data, its FileInfo and a timestamp for when the image was
 * taken.
 */
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.Localizer.Helpers;

using System;
using System.Linq;


namespace Common.BatchProcessing.ViewModels {
	public class HDRPreviewViewModel : PreviewViewModel {
		public HDRPreviewViewModel(string fullPath, int previewWidth) : base(fullPath, previewWidth) {
			ExifData = _model.ReadExifData(fullPath);
			FileInfo = new System.IO.FileInfo(fullPath);

			//RAW files also may have Exif, so take a timestamp from it
			if (ExifData == null) {
				Timestamp = FileInfo.CreationTimeUtc;
			}
			else {
				// Takes the first value that is not null: the original capture time, then the Exif
				// timestamp, then the file's UTC creation time.
				Timestamp = ExifData.DateTimeOriginal ?? ExifData.Timestamp ?? FileInfo.CreationTimeUtc;
			}
		}

		public CyraTo.BatchExifData ExifData { get; private set; }

		public System.IO.FileInfo FileInfo { get; private set; }

		public DateTime Timestamp { get; private set; }
	}
}
