/*
 * Gives the crop handle on the far side of the frame, mirrored through the frame's center, for a
 * PointPositionEnum value.
 */
using Cropping.Enums;

namespace Cropping.Helpers
{
    public static class PointPositionEnumExtensions
    {
        /// <summary>
        /// The position across the crop frame: left and right, top and bottom and the diagonal
        /// corners swap; None and Inside stay.
        /// </summary>
        public static PointPositionEnum GetInverse(this PointPositionEnum position)
        {
            // Each edge maps to the opposite edge and each corner to the diagonal one, so applying
            // GetInverse twice returns the starting value; for example, TopRight gives BottomLeft
            // and BottomLeft gives TopRight.
            switch (position)
            {
                case PointPositionEnum.Left:
                    return PointPositionEnum.Right;
                case PointPositionEnum.Right:
                    return PointPositionEnum.Left;
                case PointPositionEnum.Top:
                    return PointPositionEnum.Bottom;
                case PointPositionEnum.Bottom:
                    return PointPositionEnum.Top;
                case PointPositionEnum.TopLeft:
                    return PointPositionEnum.BottomRight;
                case PointPositionEnum.BottomRight:
                    return PointPositionEnum.TopLeft;
                case PointPositionEnum.TopRight:
                    return PointPositionEnum.BottomLeft;
                case PointPositionEnum.BottomLeft:
                    return PointPositionEnum.TopRight;
                // None, Inside and any value outside the named members are returned unchanged.
                default:
                    return position;
            }
        }
    }
}
