/*
 * Radial gradient mask settings: center, rotation, inner and outer radii, axes aspect ratio and an
 * invert flag.
 */
namespace CyraTo
{
	public class RadialGradientSettingWrapper
	{
		public System.Windows.Point CenterPoint;

		public float RotationRadians;

		public float InnerRadius;

		public float OuterRadius;

		public float AxesAspectRatio;

		public bool DoInvert;
	}
}
