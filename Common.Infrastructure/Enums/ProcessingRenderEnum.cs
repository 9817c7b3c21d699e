/*
 * Each member except NoSpecialFlag and the aliases owns one bit, so one value can request several
 * render steps at once.
 */
using System;

namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Bit flags, so combine them with |. NoSpecialFlag is zero and means no extra render step.
    /// </summary>
    [Flags]
    public enum ProcessingRenderEnum
    {
        /// <summary>
        /// Being zero, this cannot be tested with &amp;, and HasFlag(NoSpecialFlag) is true for any
        /// value, so test it with ==.
        /// </summary>
        NoSpecialFlag = 0,
        NoRender = 1,
        /// <summary>
        /// For example, RenderOriginal | RenderHistogram is 2 | 8 = 10.
        /// </summary>
        RenderOriginal = 1 << 1,
        RenderCurrentPart = 1 << 2,
        RenderHistogram = 1 << 3,
        CopyResultToZoom = 1 << 4,
        RenderMask = 1 << 5,
        None = NoSpecialFlag,
        AllImagesHighlyCompressed = 1<<6,
        Crop = 1<<7,
        FitToScreen = 1<<8,
        Full = 1<<9,
        FullScreen = 1<<10,
        HalfImageRefresh = 1<<11,
        HideImage = 1<<12,
        /// <summary>
        /// Aliases reuse a bit, so setting this is the same as setting RenderMask.
        /// </summary>
        MaskRender = RenderMask,
        NeedRenderHistogram = RenderHistogram,
        NeedRenderOriginal = RenderOriginal,
        NewImage = 1<<16,
        Partial = 1<<17,
        ProcessingStackApply = 1<<18,
        ProcessingStackApplyLow = 1<<19,
        ProcessingStackBrushFitToScreen = 1<<20,
        ProcessingStackBrushZoom = 1<<21,
        SelectionRemoveFitToScreen = 1<<22,
        UpdateRect = 1<<23,
    }
}
