/*
 * Builds settings that process the whole current image into a chosen size, with export mode on,
 * full quality, the crop applied, no cache and no abort.
 */
using Common.Core.Interfaces;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class ExportSettingsHelper
    {
        #region Public Methods

        public RenderSetting CreateRenderSettingForExport(IImageStorage imageStorage, Size resultSize)
        {
            // CurrentImageSize is used directly, with no flip/rotate adjustment.
            Size originalSize = imageStorage.ImageInfo.CurrentImageSize;
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            settings.ProcessingSize = resultSize;
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = true;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = false;
            // Unlike the other helpers, this sets ImageResultSize to the requested size instead of
            // leaving it empty.
            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                ImageResultSize = resultSize,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.None
            };
        }

        #endregion
    }
}
