using System;

namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Bit flags, so combine them with |. NoSpecialFlag is zero and means no extra render step.
    /// </summary>
    [Flags]
    public enum ProcessingRenderEnum
    {
        NoSpecialFlag = 0,
        NoRender = 1,
        RenderOriginal = 1 << 1,
        RenderCurrentPart = 1 << 2,
        RenderHistogram = 1 << 3,
        CopyResultToZoom = 1 << 4,
        RenderMask = 1 << 5
    }
}
