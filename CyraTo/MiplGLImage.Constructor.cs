namespace CyraTo
{
	public partial class MiplGLImage
	{
		/// <summary>
		/// Takes over the image data; the requested size is the size it was rendered for.
		/// </summary>
		internal MiplGLImage(GLImageDataHandle imageData, uint requestedWidth, uint requestedHeight)
		{
			_image_data = imageData;
			requested_w = requestedWidth;
			requested_h = requestedHeight;
		}
	}
}
