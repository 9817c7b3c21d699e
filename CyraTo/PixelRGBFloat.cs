namespace CyraTo
{
	/// <summary>
	/// One pixel of float RGB image data (0 to 1 for each channel).
	/// </summary>
	public class PixelRGBFloat
	{
		public float R;
		public float G;
		public float B;
	}
}
