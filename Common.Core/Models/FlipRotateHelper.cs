/*
 * Rotates and mirrors WPF bitmaps and works out an image size from before such a change. Both
 * ApplyFlipRotateTransform overloads fill a TransformGroup, rotation first and flips after, and
 * pass it to ApplyTransform. ApplyTransform either wraps the source in a frozen TransformedBitmap
 * or returns the source itself when the group is empty. GetSizeBeforeFlipRotate only compares two
 * angle values and does no image work.
 */
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using infrastructureDataModels = Common.Infrastructure.DataModels;

namespace Common.Core.Models
{
    public static class FlipRotateHelper
    {
        /// <summary>
        /// Swaps width and height when the integer difference of the two angles is odd and keeps
        /// them when it is even. For example, a difference of 1 turns 1920x1080 into 1080x1920. In
        /// C#, a negative odd number modulo 2 gives -1, not 0, so a difference of -1 also swaps.
        /// </summary>
        public static System.Drawing.Size GetSizeBeforeFlipRotate(System.Drawing.Size size, FlipRotateInfo info)
        {
            if ((int)(info.Angle - info.FlipRotateInfoDifference.Angle) % 2 == 0)
            {
                return size;
            }

            return new System.Drawing.Size(size.Height, size.Width);
        }

        public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, infrastructureDataModels.FlipRotateInfoDiff info)
        {
            if (source == null)
            {
                return null;
            }

            TransformGroup groupTransform = new TransformGroup();

            // A TransformGroup applies its children in order, so the mirroring works on the
            // already rotated image. Swapping these two calls would change the result for 90 and
            // 270 degrees.
            AttachAngleTransform(groupTransform, info.Angle);
            AttachFlipTransform(groupTransform, info.FlipVertical, info.FlipHorizontal);

            return ApplyTransform(source, groupTransform);
        }

        public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, FlipRotateInfo info)
        {
            if (source == null)
            {
                return null;
            }

            TransformGroup groupTransform = new TransformGroup();

            AttachAngleTransform(groupTransform, info.Angle);
            AttachFlipTransform(groupTransform, info.FlipVertical, info.FlipHorizontal);

            return ApplyTransform(source, groupTransform);
        }

        private static void AttachFlipTransform(TransformGroup groupTransform, bool flipVertical, bool flipHorizontal)
        {
            if (flipHorizontal)
            {
                Transform flipHorizontalTransform = new ScaleTransform(-1, 1);
                groupTransform.Children.Add(flipHorizontalTransform);
            }

            if (flipVertical)
            {
                Transform flipVerticalTransform = new ScaleTransform(1, -1);
                groupTransform.Children.Add(flipVerticalTransform);
            }
        }

        /// <summary>
        /// Any value other than the three listed cases adds nothing, so the group can end up with
        /// no rotation.
        /// </summary>
        private static void AttachAngleTransform(TransformGroup groupTransform, RotationAngle angle)
        {
            Transform angleTransform = null;

            switch (angle)
            {
                case RotationAngle.Angle90:
                    angleTransform = new RotateTransform(90);
                    break;
                case RotationAngle.Angle180:
                    angleTransform = new RotateTransform(180);
                    break;
                case RotationAngle.Angle270:
                    angleTransform = new RotateTransform(270);
                    break;
            }

            if (angleTransform != null)
            {
                groupTransform.Children.Add(angleTransform);
            }
        }

        private static BitmapSource Transform(BitmapSource source, Transform transform)
        {
            return new TransformedBitmap(source, transform);
        }

        private static BitmapSource ApplyTransform(BitmapSource source, TransformGroup transform)
        {
            // An empty group means no change, so the caller gets back the same, possibly unfrozen,
            // source object. Otherwise the new bitmap is frozen, so it can no longer change and
            // can be read from other threads.
            if (transform.Children.Count > 0)
            {
                BitmapSource result = Transform(source, transform);
                result.Freeze();
                return result;
            }

            return source;
        }
    }
}
