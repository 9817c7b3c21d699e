namespace mipl
{
	/// <summary>
	/// Native brush mode of a brush controller.
	/// </summary>
	internal enum BrushMode
	{
		Brush,
		Erase,
		EraseDodgeNBurn
	}
}
