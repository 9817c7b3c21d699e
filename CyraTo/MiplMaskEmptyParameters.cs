namespace CyraTo
{
	/// <summary>
	/// Describes a layer that has no painted mask.
	/// </summary>
	public class MiplMaskEmptyParameters
	{
	}
}
