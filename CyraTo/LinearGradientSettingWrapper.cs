/*
 * Linear gradient mask settings: center, rotation in radians, blend distance and a subtract flag.
 */
namespace CyraTo
{
	public class LinearGradientSettingWrapper
	{
		public System.Windows.Point CenterPoint;

		public float RotationRadians;

		public float BlendDistance;

		public bool DoSubtract;
	}
}
