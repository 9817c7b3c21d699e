namespace CyraTo
{
	/// <summary>
	/// Brush tip for mask painting and clone stamping.
	/// </summary>
	public class BrushSettingWrapper
	{
		public float Opacity;
		public float Radius;
		public float Softness;
	}
}
