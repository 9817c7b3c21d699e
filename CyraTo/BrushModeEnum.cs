namespace CyraTo
{
	/// <summary>
	/// What a brush stroke does to a mask.
	/// </summary>
	public enum BrushModeEnum
	{
		Brush,
		Erase,
		EraseDodgeNBurn
	}
}
