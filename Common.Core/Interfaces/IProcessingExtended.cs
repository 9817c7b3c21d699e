/*
 * Defines direct commands to the image processor. Layers, filters and effects are addressed by
 * uint ID, and effect parameters by string name, with float values where ILayersManager uses
 * double. It covers layer and filter structure, effect parameters, opacity and blend, crop,
 * processor copies, rendering, brush and clone-and-stamp strokes, gradients, orientation,
 * transforms, masks, erase, luminosity masks and export. The tools follow a shape of create
 * controller, apply settings, start, stroke, then finish or cancel. FlipRotateInfo is the only
 * property.
 */
namespace Common.Core.Interfaces
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Common.Core.Processing;
    using Common.Infrastructure.Models.FlipRotate;

    using CyraTo;

    /// <summary>
    /// Интерфейс связи с обработчиком
    /// </summary>
    public interface IProcessingExtended
    {
        #region Методы

        void AddAdjustmentLayer(uint idLayer);

        /// <summary>
        /// This overload adds insertAfterId, which places the new adjustment layer after a given
        /// layer.
        /// </summary>
        void AddAdjustmentLayer(uint idLayer, uint insertAfterId);

        void SetImageAsOriginal(MiplImageData miplImage);

        void AddImageLayer(MiplImage miplImage, uint idLayer);

        void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation);

        void AddImageLayer(MiplImage miplImage, uint idLayer, AddLayerParameters parameters);

        void AddFilterLayer(uint idParentLayer, uint idLayer);

        void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer);

        void RemoveLayer(uint idLayer);

        void RemoveFilter(uint idFilter);

        // Добавление эффекта исправления объектива с предварительной подготовкой размеров изображения для обеспечения отображаемого соотношения сторон
        void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect);

        /// <summary>
        /// Parameters are picked by string name and set as a float; SetParameterOptionalData below
        /// passes a non-numeric object in the same way.
        /// </summary>
        void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value);

        void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData);

        List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect);

        void MoveLayer(uint idLayer, uint idMovedOver);

        void MoveFilter(uint idFilter, uint idMovedOver);

        int GetLayerPosition(uint idLayer);

        void ResetFilterParameters(uint idFilter);

        void RemoveAllAboveLayer(uint idLayer); // Удалить все слои над указанным

        bool IsLayerEnabled(uint idLayer);

        // Проверка, что слой до применения SetLayerOpacity и SetBlendMode выдаст исходное изображение в готовом виде
        bool IsLayerNeedBlend(uint idLayer);

        void SetLayerEnabled(uint idLayer, bool enabled);

        void SetLayerOpacity(uint idLayer, float opacity);

        void SetFiltersAmount(uint idLayer, float amount);

        uint GetLayerLevel(uint idLayer);

        float GetLayerOpacity(uint idLayer);

        void SetBlendMode(uint layerID, BlendModeEnum blendMode);

        void ClearCache(); // Очистить кэш, положить эффекты в очередь на обработку

        // Задание ранее сформированного обрезанного набора параметров.
        void SetCropDescription(ICropAdjustment cropAdjustment);

        void SetMiplProcessor(MiplImageProcessor processor);

        /// <summary>
        /// Returns a MiplImageProcessor of the type SetMiplProcessor accepts; the preview form
        /// takes a list of effect names that are not to be rendered.
        /// </summary>
        MiplImageProcessor CopyMiplImageProcessor();

        MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames);

        /// <summary>
        /// operationID is a ulong, the same type that IOpreationIdGenerator.GetId returns.
        /// </summary>
        void Render(ulong operationID, RenderSetting renderSetting); // не по ТЗ, но нужно

        void ShowMaskLayerInResult(uint idLayer);

        /// <summary>
        /// The brush controller is created per layer ID, and brush and mask settings are passed in
        /// as wrapper objects.
        /// </summary>
        void CreateMiplBrushController(uint idLayer);

        void SetBrushSetting(BrushSettingWrapper brushSetting);

        void SetMaskSetting(MaskSettingWrapper brushSetting);

        void ForceDensityFeatherApplying();

        void SetBrushMode(BrushModeEnum brushMode);

        void StartBrush();

        /// <summary>
        /// Point here is System.Windows.Point, because System.Drawing is not imported; that is also
        /// why System.Drawing.Rectangle and Size are written in full below.
        /// </summary>
        void Stroke(Point point);

        void FinishBrush();

        void CancelBrush();

        void ResetBrush();

        MiplImage PrepareCloneAndStamp();

        /// <summary>
        /// The longer overload takes the processing rectangle, the result size and whether to apply
        /// crop; the plain overload takes none of these.
        /// </summary>
        MiplImage PrepareCloneAndStamp(System.Drawing.Rectangle imageProcessingRect, System.Drawing.Size imageResultSize, bool applyCrop);

        void CreateMiplCloneAndStampController(uint idLayer);

        void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting);

        void SetCloneAndStampBrushMode(BrushModeEnum brushMode);

        /// <summary>
        /// The clone point and the stamp point are set separately, each from a
        /// System.Windows.Point.
        /// </summary>
        void SetClonePoint(Point point);

        void SetStampPoint(Point point);

        void StartCloneAndStampBrush();

        void StrokeCloneAndStamp(Point point);

        /// <summary>
        /// PreviewCloneAndStamp has a matching CancelPreviewCloneAndStamp, separate from the stroke
        /// methods.
        /// </summary>
        void PreviewCloneAndStamp(Point point);

        void CancelPreviewCloneAndStamp();

        void FinishCloneAndStampBrush();

        void CancelCloneAndStampBrush();

        void ResetCloneAndStampBrush();

        // Возвращает результат работы штампа в полном качестве.
        MiplImage GetCloneAndStampFullResult();

        /// <summary>
        /// Linear and radial gradients each take their own setting wrapper and an isPreview flag.
        /// </summary>
        void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview);

        void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview);

        void SetImageOrientation(ImageOrientationEnum imageOrientationEnum);

        TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings);

        void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform);

        /// <summary>
        /// Returns a nullable Matrix, like ILayersManager.GetTransformMatrix, and shares its
        /// matrixForDoc flag.
        /// </summary>
        Matrix? GetTransformMatrix(uint idLayer, bool matrixForDoc);

        List<byte> GetMask(uint layerID);

        /// <summary>
        /// Mask bytes go in as compressedMask, the same List&lt;byte&gt; type that GetMask returns;
        /// a second SetMask overload below takes a MiplMaskImage, the type GetLuminosityMask
        /// returns.
        /// </summary>
        void SetMask(uint layerID, List<byte> compressedMask);

        void ClearMask(uint layerID);

        void RemoveMask(uint layerID);

        void FillMask(uint layerID);

        void CreateMaskWithSize(uint layerID, float value);

        void InvertMask(uint layerID);

        void CopyMask(uint layerID);

        void PasteMask(uint layerID);

        BitmapSource GetMaskThumbnail(uint idLayer);

        void SetShowHotPixels(bool show);

        void SetShowColdPixels(bool show);

        MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID);

        #region [EraseTool]

        MiplImage PrepareErase();

        /// <summary>
        /// progress defaults to null, so a caller does not have to watch inpaint progress.
        /// </summary>
        MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null);

        #endregion [EraseTool]

        MiplMaskImage GetLuminosityMask();

        void SetMask(uint layerId, MiplMaskImage mask);

        void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings);

        /// <summary>
        /// This overload adds an explicit List&lt;ILayer&gt;, the same type that
        /// ILayersManager.CloneLayers returns.
        /// </summary>
        void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers);

        /// <summary>
        /// FlipRotateInfo can be set here, while SetImageOrientation and SetBrushImageOrientation
        /// take an ImageOrientationEnum instead.
        /// </summary>
        FlipRotateInfo FlipRotateInfo { get; set; }

        void SetBrushImageOrientation(ImageOrientationEnum imageOrientation);

        bool GetCanAbortRendering(); // Является ли рендер прерываемым

        // Прервать отправку буфера данных, подаваемых в обработчик
        void AbortProcessing();

        #endregion

    }
}
