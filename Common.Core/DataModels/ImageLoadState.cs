/*
 * Wraps an integer load level, ordered Error 0, Thumbnail 1, Quarter 2, Full 3, in a class with
 * value-based Equals, an explicit conversion from int and an implicit conversion from the native
 * load-state enum. The attached ImageInfo is left null by both conversions.
 */
using CyraTo;
using System;


namespace Common.Core.DataModels
{
    public class ImageLoadState
    {
        public static readonly int Error = 0;
        public static readonly int Thumbnail = 1;
        public static readonly int Quarter = 2;
        public static readonly int Full = 3;

        public int Value { get; private set; }

        /// <summary>
        /// Only the two highest levels count as a valid starting state, so an Error or Thumbnail
        /// load gives false.
        /// </summary>
        public bool IsValidInitialState => Value == Quarter || Value == Full;


        public ImageInfo ImageInfo { get; set; }

        // Compare value, not instance
        public bool Equals(ImageLoadState other)
        {
            // A null argument throws here, because its Value is read without a check.
            return Value.Equals(other.Value);
        }

        public bool Equals(int other)
        {
            return Value.Equals(other);
        }

        public static explicit operator ImageLoadState(int other)
        {
            if (other < Error && other > Full)
            {
                throw new ArgumentOutOfRangeException();
            }
            return new ImageLoadState
            {
                Value = other
            };
        }

        /// <summary>
        /// Maps each of the four enum members to the matching level; any other enum value falls
        /// back to Full rather than Error.
        /// </summary>
        public static implicit operator ImageLoadState(MiplImageLoadStateEnum state)
        {
            switch (state)
            {
                case MiplImageLoadStateEnum.ERROR:
                    return new ImageLoadState { Value = Error };
                case MiplImageLoadStateEnum.THUMBNAIL:
                    return new ImageLoadState { Value = Thumbnail };
                case MiplImageLoadStateEnum.QUARTER:
                    return new ImageLoadState { Value = Quarter };
                case MiplImageLoadStateEnum.FULL:
                    return new ImageLoadState { Value = Full };
                default:
                    return new ImageLoadState { Value = Full };
            }
        }
    }
}
