namespace CyraTo
{
	public partial class MiplGLImageMask
	{
		/// <summary>
		/// Takes over the mask data.
		/// </summary>
		internal MiplGLImageMask(MaskDataHandle maskData)
		{
			_image_data = maskData;
		}
	}
}
