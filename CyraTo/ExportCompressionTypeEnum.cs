namespace CyraTo
{
	/// <summary>
	/// Compression of an exported file; mapped to mipl::CompressionType by MiplNative.ToCompressionType.
	/// NO, the default, exports uncompressed.
	/// </summary>
	public enum ExportCompressionTypeEnum
	{
		NO,
		RLE,
		LZV
	}
}
