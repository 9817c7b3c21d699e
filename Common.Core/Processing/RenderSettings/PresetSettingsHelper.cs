/*
 * Builds settings for rendering a caller-chosen region at a given size, at preview quality, with
 * the cache on and the crop applied.
 */
using Common.Core.Interfaces;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class PresetSettingsHelper
    {
        #region Public Methods

        public RenderSetting CreateRenderSettingForPreset(Rectangle rect, Size size)
        {
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = rect;
            settings.ProcessingSize = size;
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = true;
            settings.IsUseCache = true;
            // Abortable, unlike the PickerSettingsHelper settings built from the same region and
            // size inputs.
            return new RenderSetting(true)
            {
                ImageProcessorSettings = settings,
                ImageResultSize = Size.Empty,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.None
            };
        }

        #endregion
    }
}
