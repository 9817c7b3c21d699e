namespace mipl
{
	/// <summary>
	/// Native kind of a pixel buffer object; its values match CyraTo.MiplGLPixelBufferObjectType.
	/// </summary>
	internal enum PixelBufferObjectType
	{
		Unpack,
		Pack
	}
}
