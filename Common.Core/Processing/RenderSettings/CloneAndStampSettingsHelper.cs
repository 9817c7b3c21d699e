/*
 * Produces a non-main render setting for clone and stamp. It covers the visible image region at
 * zoom size, with crop on and caching off, and its render type defaults to the low apply stack.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Processing.RenderSettings
{
    class CloneAndStampSettingsHelper
    {
        /// <summary>
        /// Static, so each new helper replaces the single instance shared by all helpers.
        /// </summary>
        private static ImageResizing _imageResizing;

        public CloneAndStampSettingsHelper()
        {
            _imageResizing = new ImageResizing();
        }

        public RenderSetting CreateRenderSetting(IImageState imageState, ProcessingRenderEnum? processingType = null)
        {
            ProcessingRenderEnum processingRenderType;
            // A supplied render type is used as given; null falls back to ProcessingStackApplyLow.
            if (processingType != null)
                processingRenderType = (ProcessingRenderEnum)processingType;
            else
                processingRenderType = ProcessingRenderEnum.ProcessingStackApplyLow;

            var imageRect = imageState.GetVisibleImageRect();
            var imageSize = imageRect.Size;
            // Caching is off here, whereas the brush and layer helpers turn it on.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = imageRect,
                ProcessingSize = imageState.GetZoomImageSize(imageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };
            var setting = new RenderSetting(isMainRender: false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = processingRenderType
            };
            return setting;
        }
    }
}
