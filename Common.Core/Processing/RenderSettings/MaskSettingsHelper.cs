/*
 * Builds two render settings from the image state: one over the whole image at fit-to-screen size
 * and one over just the visible rect at zoom size. Both apply the crop and use the cache. They
 * differ in ROI, output size, render mode and abortability.
 */
using Common.Core.Interfaces;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class MaskSettingsHelper
    {
        #region Public Methods

        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState)
        {
            // The ROI starts at (0, 0) and spans the full image size reported by the image state.
            Size originalSize = imageState.GetImageSize();
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();
            
            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            settings.ProcessingSize = imageState.GetFitToScreenImageSize(originalSize);
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = true;
            // Abortable, unlike the zoom settings, and flagged as a NewImage render.
            return new RenderSetting(true)
            {
                ImageProcessorSettings = settings,
                //max possible, actual result depends on flip/rotate info (see methods UpdateSegmentResult, UpdateZoomSegmentResult)
                ImageResultSize = Size.Empty,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.NewImage
            };
        }        

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            Rectangle visibleRect = imageState.GetVisibleImageRect();
            Size originalSize = visibleRect.Size;
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();
            
            // The ROI is the visible rect itself, so it can start away from the origin. For
            // example, a visible rect at (1000, 500) sized 800×600 is processed as given and
            // scaled to the zoom size the state derives from 800×600.
            settings.ProcessingROI = visibleRect;
            settings.ProcessingSize = imageState.GetZoomImageSize(originalSize);
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = true;
            // Not abortable, and uses the AllImagesHighlyCompressed render mode.
            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                //max possible, actual result depends on flip/rotate info (see methods UpdateSegmentResult, UpdateZoomSegmentResult)
                ImageResultSize = Size.Empty,
                ProcessingRender = Infrastructure.Enums.ProcessingRenderEnum.AllImagesHighlyCompressed
            };
        }

        #endregion
    }
}
