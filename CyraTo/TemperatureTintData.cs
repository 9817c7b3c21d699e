namespace CyraTo
{
	/// <summary>
	/// White balance that makes a picked pixel neutral grey.
	/// </summary>
	public class TemperatureTintData
	{
		public float Temperature;
		public float Tint;
	}
}
