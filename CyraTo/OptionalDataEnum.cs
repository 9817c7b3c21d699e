namespace CyraTo
{
	/// <summary>
	/// Kind of the optional data of an effect parameter (see MiplNative.ClassifyOptionalData).
	/// </summary>
	public enum OptionalDataEnum
	{
		Real,
		ArrayReal,
		String,
		ArrayParameter
	}
}
