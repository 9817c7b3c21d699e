namespace mipl
{
	/// <summary>
	/// Native compression of an exported file.
	/// </summary>
	internal enum CompressionType
	{
		NO,
		RLE,
		LZV
	}
}
