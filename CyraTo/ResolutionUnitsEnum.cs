namespace CyraTo
{
	/// <summary>
	/// Unit of the resolution written to an exported file; DPI, the default, is the unit that
	/// MiplNative.ToResolutionUnits falls back to.
	/// </summary>
	public enum ResolutionUnitsEnum
	{
		DPI,
		DPC
	}
}
