namespace CyraTo
{
	/// <summary>
	/// Kind of a GL pixel buffer object; the values are cast one for one to mipl::PixelBufferObjectType.
	/// </summary>
	public enum MiplGLPixelBufferObjectType
	{
		Unpack,
		Pack
	}
}
