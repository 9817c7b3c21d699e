/*
 * Builds render settings for brush editing in two views: a zoomed view that covers only the
 * visible image area, and a fit-to-screen view that covers the whole image. Both turn on crop and
 * caching, turn off export, lens-correction preview and preview quality, and leave the final rect
 * and result size empty. Only the fit-to-screen setting is marked as the main render.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Processing.RenderSettings
{
    class BrushSettingsHelper
    {
        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isRenderPartImage = true)
        {
            var renderType = ProcessingRenderEnum.ProcessingStackBrushZoom;
            // Even with isRenderPartImage false, the visible region and zoom size are still used.
            // Only the stack type changes, from brush zoom to low apply.
            if (!isRenderPartImage)
                renderType = ProcessingRenderEnum.ProcessingStackApplyLow;

            // The processed region is the visible rectangle, and its size is scaled by the image
            // state's zoom.
            var imageRect = imageState.GetVisibleImageRect();
            var imageSize = imageRect.Size;
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = imageRect,
                ProcessingSize = imageState.GetZoomImageSize(imageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = true
            };
            var setting = new RenderSetting(isMainRender: false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = renderType
            };
            return setting;
        }

        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            var imageSize = imageState.GetImageSize();
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = new Rectangle(Point.Empty, imageSize),
                ProcessingSize = imageState.GetFitToScreenImageSize(imageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = true
            };
            var setting = new RenderSetting(isMainRender: true)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.ProcessingStackBrushFitToScreen
            };
            return setting;
        }
    }
}
