/*
 * A plain container of photo metadata fields with no logic. Unset numbers read as 0, flags as
 * false and the two strings as null.
 */
namespace CyraTo
{
    public class ExifDataWrapper
    {
        /// <summary>
        /// The three flags are independent of each other, and nothing here keeps them consistent.
        /// </summary>
        public bool IsApplePhoto;
        public bool IsTiff;
        public bool IsRaw;
        public int DpiX;
        public int DpiY;
        public ColorProfileEnum ColorProfile;
        public float IsoSpeed; // sensor sensitivity
        public float ShutterSpeed;
        public float FNumber;
        public float FocalLength;
        public float FocalLength35mm;
        public float EV;
        public float MinFocalLength;
        public float MaxFocalLength;
        public float MinShutter;
        public float MaxShutter;
        public float Aperture;
        public float FocusDistance;
        public string CameraName;
        public string CameraModel;
    }
}
