namespace CyraTo
{
	/// <summary>
	/// Compression of an exported file; mapped to mipl::CompressionType by Module1.ToCompressionType.
	/// NO, the default, exports uncompressed.
	/// </summary>
	public enum ExportCompressionTypeEnum
	{
		NO,
		RLE,
		LZV
	}
}
