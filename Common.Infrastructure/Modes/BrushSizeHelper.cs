/*
 * Adjusts a brush size by a signed step and clamps the result to the range 10–400.
 */
namespace Common.Infrastructure.Modes
{
    public static class BrushSizeHelper
    {
        public const int MaxBrushSize = 400;
        public const int MinBrushSize = 10;

        public static int DescreaseBrushSize(int size, int delta) => ChangeBrushSize(size, -delta);
        public static int IncreaseBrushSize(int size, int delta) => ChangeBrushSize(size, delta);
        /// <summary>
        /// Example: size 395 with delta 20 gives 415, clamped to 400; size 15 with delta -10 gives
        /// 5, raised to 10.
        /// </summary>
        public static int ChangeBrushSize(int size, int delta)
        {
            var result = size + delta;
            if (result < MinBrushSize) result = MinBrushSize;
            if (result > MaxBrushSize) result = MaxBrushSize;
            return result;
        }
    }
}
