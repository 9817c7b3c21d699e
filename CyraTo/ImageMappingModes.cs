namespace CyraTo
{
	/// <summary>
	/// How an image layer is fitted to the document.
	/// </summary>
	public enum ImageMappingModes
	{
		DontCare,
		FillImage,
		Unchanged
	}
}
