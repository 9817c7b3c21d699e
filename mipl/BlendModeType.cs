namespace mipl
{
	/// <summary>
	/// Native blend mode of a layer; its values match CyraTo.BlendModeEnum one for one.
	/// </summary>
	internal enum BlendModeType
	{
		Normal,
		BMNormal,
		BlendModeNone,
		SubtractSat
	}
}
