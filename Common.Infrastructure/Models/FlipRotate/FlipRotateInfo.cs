/*
 * Tracks an image's orientation as a quarter-turn angle plus vertical and horizontal flip flags,
 * and converts that state to and from ImageOrientationEnum and integer orientation codes 1 to 8.
 * Every mutating method also replaces FlipRotateInfoDifference with the change it just applied
 * and, except when copying another instance, writes a fresh Guid to State, so observers can spot a
 * change by comparing State. Rotation requests go through IsNeedToRevertRotate, which swaps the
 * turn direction while the image is mirrored once. Assigning from another instance or an
 * orientation computes the difference against the current values first, then overwrites them.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums.FlipRotate;
using CyraTo;
using System;
using System.Linq;

namespace Common.Infrastructure.Models.FlipRotate
{
    /// <summary>
    /// Store flip rotate information 
    /// </summary>
    public class FlipRotateInfo
    {
        #region Constructors

        public FlipRotateInfo()
        {
            // Only the angle and flags are set here, so State and FlipRotateInfoDifference keep
            // their default values until the first change.
            Init();
        }

        public FlipRotateInfo(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
            // The difference is built from the absolute values, so it reads as a change from the
            // unrotated, unflipped image.
            FlipRotateInfoDifference = new FlipRotateInfoDiff(Angle, FlipVertical, FlipHorizontal);

            InfoChanged();
        }

        #endregion Constructors

        #region Properties

        private const double MIN_ANGLE = 0;
        /// <summary>
        /// Counts distinct members, so aliased values count once; the four distinct case labels in
        /// the switches below keep this at four or more, so the modulo in GetFlipRotateInfoDiff
        /// never divides by zero.
        /// </summary>
        private static readonly int ROTATION_ANGLE_LENGTH = Enum.GetValues(typeof(RotationAngle)).Cast<RotationAngle>().Distinct().Count();
        public RotationAngle Angle { get; private set; }

        public bool FlipVertical { get; private set; }

        public bool FlipHorizontal { get; private set; }

        /// <summary>
        /// Change token: replaced with a new Guid whenever the orientation changes, so equal State
        /// values mean no change in between.
        /// </summary>
        public Guid State { get; private set; }

        public FlipRotateInfoDiff FlipRotateInfoDifference { get; private set; }

        /// <summary>
        /// Image is needed to rotate in reverse direction, rotate left if need rotate right
        /// </summary>
        private bool IsNeedToRevertRotate
        {
            get
            {
                // True when the flags are equal, either both set or both clear. With exactly one
                // flip the image is mirrored, and a mirror reverses the apparent direction of a
                // turn on the underlying image.
                return FlipHorizontal == FlipVertical;
            }
        }

        #endregion Properties

        public ImageOrientationEnum GetImageOrientation()
        {
            return GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }

        public static ImageOrientationEnum GetImageOrientation(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            // Both flips together equal a half turn, so each angle with both flags maps to the
            // orientation 180 degrees away: Rotate0 with both flips gives ROTATE_180, and Rotate90
            // with both flips gives ROTATE_270. Undefined angles fall back to ROTATE_0.
            switch (angle)
            {
                case RotationAngle.Rotate0:
                    if (flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.ROTATE_180;
                    }
                    if (!flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_HOR;
                    }
                    if (flipVertical && !flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_VERT;
                    }
                    return ImageOrientationEnum.ROTATE_0;

                case RotationAngle.Rotate90:
                    if (flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.ROTATE_270;
                    }
                    if (!flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_ROTATE_90;
                    }
                    if (flipVertical && !flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_ROTATE_270;
                    }
                    return ImageOrientationEnum.ROTATE_90;

                case RotationAngle.Rotate180:
                    if (flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.ROTATE_0;
                    }
                    if (!flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_VERT;
                    }
                    if (flipVertical && !flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_HOR;
                    }
                    return ImageOrientationEnum.ROTATE_180;

                case RotationAngle.Rotate270:
                    if (flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.ROTATE_90;
                    }
                    if (!flipVertical && flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_ROTATE_270;
                    }
                    if (flipVertical && !flipHorizontal)
                    {
                        return ImageOrientationEnum.MIRROR_ROTATE_90;
                    }
                    return ImageOrientationEnum.ROTATE_270;

                default:
                    return ImageOrientationEnum.ROTATE_0;
            }
        }

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            // The difference has to be computed before the fields are overwritten, because it
            // compares this instance's current values with the incoming ones. A null argument
            // throws here, before any field changes.
            FlipRotateInfoDifference = GetFlipRotateInfoDiff(this, flipRotateInfo);
            Angle = flipRotateInfo.Angle;
            FlipVertical = flipRotateInfo.FlipVertical;
            FlipHorizontal = flipRotateInfo.FlipHorizontal;
            // The State token is copied rather than regenerated, so both instances then report the
            // same State.
            State = flipRotateInfo.State;
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            RotationAngle angle = RotationAngle.Rotate0;
            bool flipVertical = false;
            bool flipHorizontal = false;
            // Only Rotate0 and Rotate90 are produced; half-turn orientations use both flips
            // instead. For example, ROTATE_270 becomes Rotate90 with both flags set. A value not
            // listed leaves the defaults of Rotate0 without flips.
            switch (imageOrientation)
            {
                case ImageOrientationEnum.ROTATE_0:
                    angle = RotationAngle.Rotate0;
                    flipVertical = false;
                    flipHorizontal = false;
                    break;

                case ImageOrientationEnum.MIRROR_HOR:
                    angle = RotationAngle.Rotate0;
                    flipVertical = false;
                    flipHorizontal = true;
                    break;

                case ImageOrientationEnum.ROTATE_180:
                    angle = RotationAngle.Rotate0;
                    flipVertical = true;
                    flipHorizontal = true;
                    break;

                case ImageOrientationEnum.MIRROR_VERT:
                    angle = RotationAngle.Rotate0;
                    flipVertical = true;
                    flipHorizontal = false;
                    break;

                case ImageOrientationEnum.MIRROR_ROTATE_90:
                    angle = RotationAngle.Rotate90;
                    flipVertical = false;
                    flipHorizontal = true;
                    break;

                case ImageOrientationEnum.ROTATE_90:
                    angle = RotationAngle.Rotate90;
                    flipVertical = false;
                    flipHorizontal = false;
                    break;

                case ImageOrientationEnum.MIRROR_ROTATE_270:
                    angle = RotationAngle.Rotate90;
                    flipVertical = true;
                    flipHorizontal = false;
                    break;

                case ImageOrientationEnum.ROTATE_270:
                    angle = RotationAngle.Rotate90;
                    flipVertical = true;
                    flipHorizontal = true;
                    break;
            }

            // As above, the difference is taken against the current values before they are
            // replaced.
            FlipRotateInfoDifference = GetFlipRotateInfoDiff(this, angle, flipVertical, flipHorizontal);
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
            State = Guid.NewGuid();
        }

        /// <summary>
        /// Rotate image for 90 degree clockwise
        /// </summary>
        public void RotateImageCW()
        {
            // Example: with only FlipHorizontal set, a clockwise request on screen becomes a
            // counter-clockwise step of the stored angle.
            if (IsNeedToRevertRotate)
            {
                RotateOriginalImageCW();
            }
            else
            {
                RotateOriginalImageCCW();
            }
        }

        /// <summary>
        /// Rotate image for 90 degree counter-clockwise
        /// </summary>
        public void RotateImageCCW()
        {
            if (IsNeedToRevertRotate)
            {
                RotateOriginalImageCCW();
            }
            else
            {
                RotateOriginalImageCW();
            }
        }

        /// <summary>
        /// Rotate current image for vertical flip
        /// </summary>
        public void FlipImageVertical()
        {
            FlipVertical = !FlipVertical;
            // The difference describes only this toggle, not the accumulated state.
            FlipRotateInfoDifference = new FlipRotateInfoDiff(RotationAngle.Rotate0, true, false);
            InfoChanged();
        }

        /// <summary>
        /// Get image angle degree value.
        /// </summary>
        /// <returns>angle in degree</returns>
        public float GetAngleInDegrees()
        {
            // Any angle outside the first three cases, not only Rotate270, reports 270.
            switch (Angle)
            {
                case RotationAngle.Rotate0:
                    return (float)MIN_ANGLE;

                case RotationAngle.Rotate90:
                    return 90.0f;

                case RotationAngle.Rotate180:
                    return 180.0f;

                case RotationAngle.Rotate270:
                default:
                    return 270.0f;
            }
        }

        /// <summary>
        /// Rotate current image for horizontal flip
        /// </summary>
        public void FlipImageHorizontal()
        {
            FlipHorizontal = !FlipHorizontal;
            FlipRotateInfoDifference = new FlipRotateInfoDiff(RotationAngle.Rotate0, false, true);
            InfoChanged();
        }

        private void Init()
        {
            Angle = RotationAngle.Rotate0;
            FlipVertical = false;
            FlipHorizontal = false;
        }

        private void InfoChanged()
        {
            State = Guid.NewGuid();
        }

        public int GetExifImageOrientation()
        {
            // Uses the same mapping as GetImageOrientation but returns integer codes. Both flips
            // at one angle give the code of the plain orientation half a turn away, so Rotate0
            // with both flips and plain Rotate180 both return 3.
            switch (Angle)
            {
                case RotationAngle.Rotate0:
                    if (FlipVertical && FlipHorizontal)
                    {
                        return 3;
                    }
                    if (!FlipVertical && FlipHorizontal)
                    {
                        return 2;
                    }
                    if (FlipVertical && !FlipHorizontal)
                    {
                        return 4;
                    }
                    return 1;

                case RotationAngle.Rotate90:
                    if (FlipVertical && FlipHorizontal)
                    {
                        return 8;
                    }
                    if (!FlipVertical && FlipHorizontal)
                    {
                        return 5;
                    }
                    if (FlipVertical && !FlipHorizontal)
                    {
                        return 7;
                    }
                    return 6;

                case RotationAngle.Rotate180:
                    if (FlipVertical && FlipHorizontal)
                    {
                        return 1;
                    }
                    if (!FlipVertical && FlipHorizontal)
                    {
                        return 4;
                    }
                    if (FlipVertical && !FlipHorizontal)
                    {
                        return 2;
                    }
                    return 3;

                case RotationAngle.Rotate270:
                    if (FlipVertical && FlipHorizontal)
                    {
                        return 6;
                    }
                    if (!FlipVertical && FlipHorizontal)
                    {
                        return 7;
                    }
                    if (FlipVertical && !FlipHorizontal)
                    {
                        return 5;
                    }
                    return 8;

                default:
                    return 1;
            }
        }

        private void RotateOriginalImageCW()
        {
            // Steps to the next underlying enum value. This is a clockwise quarter turn only if
            // the members are consecutive in that order. When no next value is defined, it wraps
            // to Rotate0.
            if (Enum.IsDefined(typeof(RotationAngle), Angle + 1))
            {
                Angle = Angle + 1;
            }
            else
            {
                Angle = RotationAngle.Rotate0;
            }

            FlipRotateInfoDifference = new FlipRotateInfoDiff(RotationAngle.Rotate90, false, false);
            InfoChanged();
        }

        private void RotateOriginalImageCCW()
        {
            if (Enum.IsDefined(typeof(RotationAngle), Angle - 1))
            {
                Angle = Angle - 1;
            }
            else
            {
                // Enum.GetValues returns the values sorted by their underlying value, so Last() is
                // the highest member; stepping back from the lowest wraps to it.
                Angle = Enum.GetValues(typeof(RotationAngle)).Cast<RotationAngle>().Last();
            }

            // A counter-clockwise quarter turn is recorded as a three-quarter clockwise turn.
            FlipRotateInfoDifference = new FlipRotateInfoDiff(RotationAngle.Rotate270, false, false);
            InfoChanged();
        }

        private FlipRotateInfoDiff GetFlipRotateInfoDiff(FlipRotateInfo oldInfo, FlipRotateInfo newInfo)
        {
            return GetFlipRotateInfoDiff(oldInfo, newInfo.Angle, newInfo.FlipVertical, newInfo.FlipHorizontal);
        }

        private FlipRotateInfoDiff GetFlipRotateInfoDiff(FlipRotateInfo oldInfo, RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            // Each flip flag in the difference is set only when that flag changes between the old
            // and new values.
            bool isVertical = oldInfo.FlipVertical != flipVertical;
            bool isHorizontal = oldInfo.FlipHorizontal != flipHorizontal;
            // The angle difference is the number of steps from the old angle to the new one,
            // modulo the member count. C# remainders keep the sign of the dividend, so a negative
            // result is shifted into range. For example, with four members, a difference of -3
            // gives -3 % 4 = -3, then -3 + 4 = 1.
            var rotateCount = ((int)angle - (int)oldInfo.Angle) % ROTATION_ANGLE_LENGTH;
            if (rotateCount < 0)
            {
                rotateCount += ROTATION_ANGLE_LENGTH;
            }

            // The step count is cast back to RotationAngle, which reads it as a clockwise turn
            // only when the members' underlying values match their step index.
            return new FlipRotateInfoDiff((RotationAngle)rotateCount, isVertical, isHorizontal);
        }
    }
}
