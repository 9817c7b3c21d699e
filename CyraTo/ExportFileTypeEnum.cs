namespace CyraTo
{
	/// <summary>
	/// File type of an export; mapped to mipl::ExportFileType by MiplNative.ToExportFileType.
	/// </summary>
	public enum ExportFileTypeEnum
	{
		GIF,
		JPEG,
		JPG,
		JP2,
		PDF,
		PNG,
		PSD
	}
}
