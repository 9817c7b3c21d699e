/*
 * Builds render settings that process a whole image, starting at its origin, into a target size.
 * The two variants differ only in the preview-quality and export flags. Both skip the cache, apply
 * the crop and are not abortable.
 */
using Common.Core.Interfaces;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class BatchSettingsHelper
    {
        #region Public Methods

        /// <summary>
        /// Preview variant: preview quality on, export mode off.
        /// </summary>
        public RenderSetting CreateRenderSettingForPreview(Size originalSize, Size targetSize)
        {
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();
                
            // The ROI starts at (0, 0) and spans originalSize, so the whole image is processed;
            // for example, 6000×4000 gives Rectangle(0, 0, 6000, 4000).
            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            settings.ProcessingSize = targetSize;
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = true;
            settings.IsUseCache = false;
            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                ImageResultSize = Size.Empty,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.None
            };
        }

        /// <summary>
        /// Final variant: export mode on and preview quality off.
        /// </summary>
        public RenderSetting CreateRenderSetting(Size originalSize, Size targetSize)
        {
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            settings.ProcessingSize = targetSize;
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = true;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = false;
            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                ImageResultSize = Size.Empty,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.None
            };
        }

        #endregion
    }
}
