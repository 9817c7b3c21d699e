using System.Windows;

namespace Cropping.Models
{
    /// <summary>
    /// State of one rotation: the crop size when it began, which the crop may grow back to, and
    /// the last pointer vector from the control center.
    /// </summary>
    public class RotationImageInfo
    {
        public Size InitialRotatingCropSize { get; set; }

        public Vector NextVector { get; set; }
    }
}
