namespace CyraTo
{
	/// <summary>
	/// What MiplImageReader.WriteImageToFile writes: the target file and the format options that
	/// MiplNative maps to the native export (ToExportFileType, ToCompressionType, ToResolutionUnits,
	/// ToImageColorProfileType).
	/// </summary>
	public class MiplExportParameters
	{
		public string FileName;
		public string OriginalFileName;
		public ExportFileTypeEnum FileType;
		/// <summary>
		/// JPEG quality, 0 to 100.
		/// </summary>
		public int Quality;
		public int ColorDepth;
		public ColorProfileEnum ColorProfile;
		public ExportCompressionTypeEnum CompressionType;
		public float Resolution;
		public ResolutionUnitsEnum ResolutionUnits;
		public ImageOrientationEnum ImageOrientation;
	}
}
