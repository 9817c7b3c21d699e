namespace CyraTo
{
	/// <summary>
	/// Colour profile of image data; mapped to and from mipl::ImageDataColorProfileType.
	/// </summary>
	public enum ColorProfileEnum
	{
		None,
		sRGB,
		sRGBLinear,
		MelissaRGB,
		ProPhotoRGB,
		AdobeRGB,
		D65_XYZ,
		DCI_P3
	}
}
