/*
 * Builds fit-to-screen render settings in two forms: one that applies the crop and one over the
 * whole uncropped image. Each takes a size turned by the stored flip/rotate orientation as the ROI
 * from (0, 0). It then asks the image state for the fit-to-screen size of that ROI. Neither render
 * is abortable.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing.RenderSettings
{
    class CropSettingsHelper
    {
        #region Public Methods

        /// <summary>
        /// Additional render with complete image for rotation icon
        /// </summary>
        /// <param name="processingRender">Change debounce render</param>
        /// <param name="imageStorage">Image model reference</param>
        /// <param name="cropAdjustment">Not mandatory</param>
        /// <returns>Render settings</returns>
        public RenderSetting CreateRenderSettingForFitToScreen(ProcessingRenderEnum processingRender, 
            IImageStorage imageStorage, ICropAdjustment cropAdjustment)
        {
            // Without a crop adjustment the full image size is used; with one, the crop size
            // replaces it. Both paths need imageStorage.FlipRotateInfo to be non-null, unlike the
            // method below.
            Size originalSize = imageStorage.ImageInfo.ImageSize.GetFlipRotateSize(imageStorage.FlipRotateInfo.GetImageOrientation());
            if (cropAdjustment != null)
            {
                originalSize = cropAdjustment.CropSize.GetFlipRotateSize(imageStorage.FlipRotateInfo.GetImageOrientation());
            }
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            // The output is scaled to fit the screen, while the ROI keeps the full oriented size.
            settings.ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(originalSize);
            settings.FinalRect = Rectangle.Empty;
            settings.IsApplyCrop = true;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            // This variant uses the cache and passes on the caller's render mode.
            settings.IsUseCache = true;
            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                //max possible, actual result depends on flip/rotate info (see methods UpdateSegmentResult, UpdateZoomSegmentResult)
                ImageResultSize = Size.Empty,
                ProcessingRender = processingRender
            };
        }

        /// <summary>
        /// Same like FitToScreen, but the crop is not applied
        /// </summary>
        public RenderSetting CreateRenderSettingForFitToScreenWithoutCrop(IImageStorage imageStorage)
        {
            // Falls back to Normal orientation when no flip/rotate info is stored.
            CyraTo.ImageOrientationEnum orientation = CyraTo.ImageOrientationEnum.Normal;
            if (imageStorage.FlipRotateInfo != null)
            {
                orientation = imageStorage.FlipRotateInfo.GetImageOrientation();
            }
            Size originalSize = imageStorage.ImageInfo.ImageSize.GetFlipRotateSize(orientation);
            ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();

            settings.ProcessingROI = new Rectangle(Point.Empty, originalSize);
            settings.ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(originalSize);
            settings.FinalRect = Rectangle.Empty;
            // Crop off, no cache, and a fixed None render mode instead of a caller-supplied one.
            settings.IsApplyCrop = false;
            settings.IsExportMode = false;
            settings.IsLensCorrectionPreview = false;
            settings.IsPreviewQuality = false;
            settings.IsUseCache = false;

            return new RenderSetting(false)
            {
                ImageProcessorSettings = settings,
                //max possible, actual result depends on flip/rotate info (see methods UpdateSegmentResult, UpdateZoomSegmentResult)
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.None
            };
        }

        #endregion
    }
}
