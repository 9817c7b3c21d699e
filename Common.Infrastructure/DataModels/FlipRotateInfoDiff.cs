using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// The step between two flip-rotate states: quarter turns to add and which axes to toggle.
    /// </summary>
    public class FlipRotateInfoDiff
    {
        public FlipRotateInfoDiff(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
        }

        public RotationAngle Angle { get; private set; }

        public bool FlipVertical { get; private set; }

        public bool FlipHorizontal { get; private set; }

        public ImageOrientationEnum GetImageOrientation()
        {
            return FlipRotateInfo.GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }
    }
}
