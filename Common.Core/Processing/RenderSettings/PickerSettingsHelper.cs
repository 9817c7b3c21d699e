/*
 * Builds settings for rendering a caller-chosen region at a given size, at full quality, with the
 * crop applied and without the cache.
 */
using Common.Core.Interfaces;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class PickerSettingsHelper
    {
        #region Public Methods

        public RenderSetting CreateRenderSettingForPicker(Rectangle rect, Size size)
        {
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = rect;
            settings.ProcessingSize = size;
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = false;
            // Not abortable and with render mode None, like the batch and export settings.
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
