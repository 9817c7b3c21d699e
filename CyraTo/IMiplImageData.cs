namespace CyraTo
{
	/// <summary>
	/// Image data with a size in pixels (images, image data and masks).
	/// </summary>
	public interface IMiplImageData
	{
	}
}
