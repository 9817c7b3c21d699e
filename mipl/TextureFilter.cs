namespace mipl
{
	/// <summary>
	/// Native texture filter; its values match CyraTo.MiplGLTextureFilter.
	/// </summary>
	internal enum TextureFilter
	{
		Nearest,
		Linear
	}
}
