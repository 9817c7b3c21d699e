using System;

namespace Cropping.Enums
{
    /// <summary>
    /// Corners of the crop rectangle. The values are flags, so several corners can be reported
    /// together.
    /// </summary>
    [Flags]
    public enum RectPointEnum
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8
    }
}
