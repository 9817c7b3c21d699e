using System.Collections.Generic;
using Cropping.Enums;

namespace Cropping.Helpers
{
    public static class RectPointEnumExtensions
    {
        private static readonly RectPointEnum[] _corners =
        {
            RectPointEnum.TopLeft, RectPointEnum.TopRight, RectPointEnum.BottomLeft, RectPointEnum.BottomRight
        };

        /// <summary>
        /// The diagonally opposite corner of a single corner; None for anything else.
        /// </summary>
        public static RectPointEnum GetOppositePoint(this RectPointEnum point)
        {
            switch (point)
            {
                case RectPointEnum.TopLeft:
                    return RectPointEnum.BottomRight;
                case RectPointEnum.TopRight:
                    return RectPointEnum.BottomLeft;
                case RectPointEnum.BottomLeft:
                    return RectPointEnum.TopRight;
                case RectPointEnum.BottomRight:
                    return RectPointEnum.TopLeft;
                default:
                    return RectPointEnum.None;
            }
        }

        /// <summary>
        /// The corners among the flags whose opposite corner is flagged too; None when no such
        /// pair is set.
        /// </summary>
        public static RectPointEnum GetOppositePoints(this RectPointEnum points)
        {
            var result = RectPointEnum.None;
            foreach (var point in points.GetSingleValues())
            {
                if (points.HasFlag(point.GetOppositePoint()))
                    result |= point;
            }
            return result;
        }

        /// <summary>
        /// The single corners set in the flags.
        /// </summary>
        public static IEnumerable<RectPointEnum> GetSingleValues(this RectPointEnum points)
        {
            var result = new List<RectPointEnum>();
            foreach (var corner in _corners)
            {
                if (points.HasFlag(corner))
                    result.Add(corner);
            }
            return result;
        }
    }
}
