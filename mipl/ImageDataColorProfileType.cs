namespace mipl
{
	/// <summary>
	/// Native colour profile of image data.
	/// </summary>
	internal enum ImageDataColorProfileType
	{
		None,
		sRGB,
		sRGBLinear,
		MelissaRGB,
		ColorProfile_MelissaRGB = MelissaRGB,
		ProPhotoRGB,
		AdobeRGB,
		D65_XYZ,
		DCI_P3
	}
}
