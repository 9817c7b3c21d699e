using System;

namespace CyraTo
{
	/// <summary>
	/// EXIF values that batch processing compares to group exposure brackets. A value the file does
	/// not hold stays null.
	/// </summary>
	public class BatchExifData
	{
		public double? ExposureBiasValue { get; set; }

		public double? ISOSpeedRatings { get; set; }

		public int? ExposureProgram { get; set; }

		/// <summary>
		/// Exposure time in seconds.
		/// </summary>
		public double? ExposureTime { get; set; }

		public double? FocalLength { get; set; }

		public int? Orientation { get; set; }

		public double? ShutterSpeedValue { get; set; }

		public DateTime? DateTimeOriginal { get; set; }

		public DateTime? Timestamp { get; set; }

		/// <summary>
		/// Exposure of the shot in stops: log2 of the exposure time scaled by ISO 100, plus the
		/// exposure bias. Null when neither the time nor the bias is known.
		/// </summary>
		public double? CalcEV()
		{
			if (!ExposureTime.HasValue || ExposureTime.Value <= 0.0)
			{
				return ExposureBiasValue;
			}
			double iso = ISOSpeedRatings.GetValueOrDefault(100.0);
			if (iso <= 0.0)
			{
				iso = 100.0;
			}
			return Math.Log(ExposureTime.Value * iso / 100.0, 2.0) + ExposureBiasValue.GetValueOrDefault();
		}
	}
}
