namespace mipl
{
	/// <summary>
	/// Native texture format; its values match CyraTo.MiplGLTextureFormat.
	/// </summary>
	internal enum TextureFormat
	{
		RGB32F,
		R32F
	}
}
