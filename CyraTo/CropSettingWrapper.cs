/*
 * Holds crop settings as an angle, a location and a size.
 */
namespace CyraTo
{
	public class CropSettingWrapper
	{
		public float CropAngle;

		public System.Drawing.Point CropLocation;

		public System.Drawing.Size CropSize;
	}
}
