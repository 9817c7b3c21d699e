/*
 * Builds render settings for layer editing. There is a zoomed main render of the visible area, a
 * fit-to-screen main render of the whole image, and a low-quality render that is not the main one.
 * A flag set from the last edited effect parameter decides whether the low render uses
 * lens-correction preview. The low render resets that flag after reading it, so
 * SetIsLensCorrectionPreviewFlag has to be called before each low render that should use it.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Processing.RenderSettings
{
    class LayersSettingsHelper
    {
        private const string LensCorrectionEffectName = "MIPLLensCorrectionEffect";
        /// <summary>
        /// Starts false, so low renders use no lens-correction preview until the setter turns it
        /// on.
        /// </summary>
        private bool _isLensCorrectionPreview = false;
        public void SetIsLensCorrectionPreviewFlag(string effectName, string parameterName)
        {
            // Any other effect clears the flag. For the lens correction effect, the two vignette
            // parameters clear it and every other parameter name sets it. For example,
            // MIPLLensCorrectionEffect with Vignette gives false, and with any other parameter
            // name gives true.
            if (effectName != LensCorrectionEffectName)
            {
                _isLensCorrectionPreview = false;
                return;
            }
            if (parameterName == "Vignette" || parameterName == "Vignette Midpoint")
            {
                _isLensCorrectionPreview = false;
                return;
            }
            _isLensCorrectionPreview = true;
        }

        public bool IsCanProcessingZoom(IImageState imageState)
        {
            // Zoom processing needs a grid size, and only two exact values count as missing: 0 by
            // 0, and System.Windows.Size.Empty, whose dimensions are negative infinity. A grid of
            // 0 by 5 still passes.
            if (imageState.ImageStateInfo.ImagesGridSize == new System.Windows.Size(0, 0) ||
                imageState.ImageStateInfo.ImagesGridSize == System.Windows.Size.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// Renders only the visible part of the image at zoom resolution, as the main render, with
        /// caching on, and its original, which the zoomed view and compare show.
        /// </summary>
        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            var roi = imageState.GetVisibleImageRect();
            var size = imageState.GetZoomImageSize(roi.Size);
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = roi,
                ProcessingSize = size,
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
                ProcessingRender = ProcessingRenderEnum.ProcessingStackApply | ProcessingRenderEnum.RenderOriginal
            };
            return setting;
        }

        /// <summary>
        /// Processes the whole image from the origin, scaled to fit the screen; the caller picks
        /// the render type. The editing screen's histogram and compare original come with it.
        /// </summary>
        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState, ProcessingRenderEnum processingRender, Size imageSize)
        {
            var roi = new Rectangle(Point.Empty, imageSize);
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = roi,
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
                ProcessingRender = processingRender | ProcessingRenderEnum.RenderHistogram | ProcessingRenderEnum.RenderOriginal
            };
            return setting;
        }

        /// <summary>
        /// Renders the visible region at low size with preview quality as a non-main render, and
        /// uses the lens-correction flag set earlier.
        /// </summary>
        public RenderSetting CreateRenderSettingForLow(IImageState imageState)
        {
            var imageRect = imageState.GetVisibleImageRect();
            var zoomImageSize = imageState.GetZoomImageSize(imageRect.Size);
            // The region is processed at the low size, but the result is requested at the zoom
            // size, so the preview is computed small and delivered at zoom scale.
            var lowImageSize = imageState.GetLowImageSize(imageRect.Size);
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = imageRect,
                ProcessingSize = lowImageSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = _isLensCorrectionPreview,
                IsPreviewQuality = true,
                IsUseCache = true
            };
            // Reset right after reading, so the lens-correction preview applies to one low render
            // only; later renders stay normal until the flag is set again.
            _isLensCorrectionPreview = false;
            var setting = new RenderSetting(isMainRender: false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = zoomImageSize,
                ProcessingRender = ProcessingRenderEnum.ProcessingStackApplyLow
            };
            return setting;
        }
    }
}
