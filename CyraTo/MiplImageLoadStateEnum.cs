namespace CyraTo
{
	/// <summary>
	/// How much of an image has been loaded; the values are the native load state numbers.
	/// </summary>
	public enum MiplImageLoadStateEnum
	{
		ERROR,
		THUMBNAIL,
		QUARTER,
		FULL
	}
}
