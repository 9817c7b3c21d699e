namespace CyraTo
{
	/// <summary>
	/// Filter of a GL texture; the values are cast one for one to mipl::TextureFilter.
	/// </summary>
	public enum MiplGLTextureFilter
	{
		Nearest,
		Linear
	}
}
