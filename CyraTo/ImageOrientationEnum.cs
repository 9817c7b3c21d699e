namespace CyraTo
{
	/// <summary>
	/// Orientation of an image as a turn and a mirror; Normal, Regular and Degree0 name the upright
	/// orientation, ROTATE_0.
	/// </summary>
	public enum ImageOrientationEnum
	{
		ROTATE_0,
		ROTATE_90,
		ROTATE_180,
		ROTATE_270,
		MIRROR_HOR,
		MIRROR_VERT,
		MIRROR_ROTATE_90,
		MIRROR_ROTATE_270,
		Normal = ROTATE_0,
		Regular = ROTATE_0,
		Degree0 = ROTATE_0
	}
}
