namespace CyraTo
{
	/// <summary>
	/// Feather and density applied to a layer mask.
	/// </summary>
	public class MaskSettingWrapper
	{
		public float Feather;
		public float Density;
	}
}
