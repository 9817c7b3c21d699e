namespace mipl
{
	/// <summary>
	/// Native unit of an exported resolution.
	/// </summary>
	internal enum ResolutionUnits
	{
		DotsPerInch,
		DotsPerCentimeter
	}
}
