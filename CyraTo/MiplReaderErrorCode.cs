namespace CyraTo
{
	/// <summary>
	/// Result of opening an image with MiplImageReader.
	/// </summary>
	public enum MiplReaderErrorCode
	{
		MIPL_READER_NO_ERROR,
		ERROR_IMAGE_SIZE,
		ERROR_IMAGE_READ,
		ERROR_IMAGE_NOF_FOUND
	}
}
