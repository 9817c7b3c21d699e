namespace CyraTo
{
	/// <summary>
	/// Blend mode of a layer; the values are cast one for one to mipl::BlendModeType.
	/// </summary>
	public enum BlendModeEnum
	{
		Normal,
		BMNormal,
		BlendModeNone,
		SubtractSat
	}
}
