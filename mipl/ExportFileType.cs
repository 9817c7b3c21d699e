namespace mipl
{
	/// <summary>
	/// Native file type of an export.
	/// </summary>
	internal enum ExportFileType
	{
		Unknown,
		GIF,
		JPEG,
		JPG,
		JP2,
		PDF,
		PNG,
		PSD
	}
}
