namespace CyraTo
{
	/// <summary>
	/// Pixel format of a GL texture; the values are cast one for one to mipl::TextureFormat.
	/// </summary>
	public enum MiplGLTextureFormat
	{
		RGB32F,
		R32F
	}
}
