/*
 * Defines the layer model that callers use to drive the processor. It offers read-only views of
 * the current filter, layer, layout, image storage, layer list and processing manager. Its methods
 * add, remove, move and configure layers, filters, masks, transforms and tools, and they address
 * layers and filters by uint ID. Many values have both a Preview method and a Set method. Several
 * actions come as prepare, complete and cancel groups, or as start/stop and begin/end pairs.
 */
namespace Common.Core.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Media;

    using Common.Core.DataModels;
    using Common.Core.DataModels.Parameters;
    using Common.Core.Interfaces.Filters;
    using Common.Core.Operations;
    using Common.Core.Processing;

    using Common.Infrastructure.DataModels;
    using Common.Infrastructure.Models.FlipRotate;

    using CyraTo;

    /// <summary>
    /// Предоставляет слоевую модель для взаимодействия с обработчиком
    /// </summary>
    public interface ILayersManager
    {
        #region property

        IFilterDTO CurrentFilter { get; }

        ILayer CurrentLayer { get; }

        ILayout CurrentLayout { get; }

        IImageStorage ImageStorage { get; }

        /// <summary>
        /// Exposed as IReadOnlyCollection, so the list can be read and counted but not changed
        /// through this property; adding and removing go through methods such as
        /// AddImageLayerAfterLayer and RemoveLayer.
        /// </summary>
        IReadOnlyCollection<ILayer> Layers { get; }

        IProcessingManager ProcessingManager { get; }

        #endregion

        #region method

        /// <summary>
        /// isWait defaults to true, so a call with no argument asks to wait for the render; pass
        /// false to not wait.
        /// </summary>
        void ForceRenderCurrentState(bool isWait = true);

        void CopyProcessorFromZoom();

        void SetLayerName(uint layerID, string name);

        void AddFilter(string filterName);

        /// <summary>
        /// Unlike the single-argument overload, which names no layer, this overload targets an
        /// explicit layer ID; historyFilter defaults to null, so callers can leave it out.
        /// </summary>
        void AddFilter(uint layerID, string filterName, IFilterDTO historyFilter = null);

        void BatchLayerOperationRequested(IEnumerable<ProcessingOperation> operations);

        void ChangeLayerEnabled(uint layerID);

        ILayer AddAdjustmentLayerAfterCurrent();

        /// <summary>
        /// id is a nullable uint that defaults to null, so the caller may supply the ID or leave it
        /// unset.
        /// </summary>
        ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null);

        ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters);

        ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName);

        void SetCurrentLayer(uint layerID);

        void SetCurrentLayout(uint layoutID);

        void SetCurrentModeLayout();

        /// <summary>
        /// ILayer extends ICloneable, so each layer in the returned list can produce its own copy.
        /// </summary>
        List<ILayer> CloneLayers();

        void SetLayerOriginalTextureModyfied(uint layerID);

        void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID);

        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer);

        IFilterDTO GetLensCorrectionFilter(uint layerID);

        IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID);

        IFiltersGroupDTO CloneFiltersGroupForNewPreset(uint layerID);

        bool IsCanContainLensCorrectionFilter(uint layerID);

        /// <summary>
        /// isUpdateOnlyPreview defaults to false, so by default the update is not limited to the
        /// preview.
        /// </summary>
        void LayerMaskUpdate(uint id, bool isUpdateOnlyPreview = false);

        /// <summary>
        /// Takes the same IEnumerable&lt;ProcessingOperation&gt; as BatchLayerOperationRequested,
        /// so one batch can go to either method.
        /// </summary>
        void LayerOperationsWaitRender(IEnumerable<ProcessingOperation> operations);

        ILayer LoadImageWaitRender(MiplImage image, string pathToFile, string layerName, MiplImageData middleImage, bool isNewDocument);

        void MoveFilter(uint filterID, uint moveOverFilterID);

        void MoveFilter(uint layerID, uint filterID, uint moveOverFilterID);

        void MoveLayer(uint layerID, uint moveOverLayerID);

        void ResetFilter(uint layerID, uint filterID);

        void ResetAllFilters(uint layerID);

        void PreviewSetEffectParameter(IEffectDTO effect, double value);

        void PreviewSetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs);

        void PreviewSetFiltersAmount(uint layerID, double newAmount);

        void PreviewSetOpacity(uint layerID, double newOpacity);

        void PreviewSetOpacityFilter(uint layerID, uint filterID, double newOpacity);

        void RemoveFilter(uint filterID);

        void RemoveFilter(uint layerID, uint filterID);

        void RemoveAllFilter(uint layerID);

        void RemoveLayer(uint layerID);

        uint RemoveLayers(bool onlyVisible);

        void SelectFilter(uint filterID);

        void SetAllFilterDisableForExtraFilter(uint layerID);

        void SetAllFilterEnableForExtraFilter(uint layerID);

        /// <summary>
        /// Returns a single bool, while the batch form SetEffectsParameters returns a list of
        /// (IEffectDTO, bool) pairs, so its results are reported per effect rather than as one
        /// flag.
        /// </summary>
        bool SetEffectParameter(IEffectDTO effect, double value);

        List<Tuple<IEffectDTO, bool>> SetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs);

        void SetLayerOpacity(uint layerID, double opacity);

        void SetFiltersAmount(uint layerID, double newAmount);

        void SetFilterOpacity(uint layerID, uint filterID, double opacity);

        void SetFilterEnabled(uint layerID, uint filterID, bool isEnable);

        void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped);

        void SetLayerBlendMode(uint layerID, BlendModeEnum blendMode);

        void PreviewBlendMode(uint layerID, BlendModeEnum blendMode);

        /// <summary>
        /// Takes the blend mode to restore after PreviewBlendMode, so the caller must keep the
        /// previous mode and pass it back in.
        /// </summary>
        void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode);

        void SetFilterBlendMode(uint layerID, uint filterID, BlendModeEnum blendMode);

        /// <summary>
        /// The mask is a List&lt;byte&gt;, the same type as ILayout.Mask; isUpdateMaskPreview
        /// defaults to true.
        /// </summary>
        void SetMask(ILayout layout, List<byte> mask, bool isUpdateMaskPreview = true);

        void SetParameterOptinalData(IEffectDTO effect, object optionalData);

        void SetParameterOptinalDataInfo(IEffectDTO effect, object optionalDataInfo);

        void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData);

        void UpdateFilterGroup(uint layerID, IFiltersGroupDTO presetData);

        void SetWorkspace(uint layerID, string workspaceId);

        void SetShowColdPixels(bool show);

        void SetShowHotPixels(bool show);

        #region [EraseTool]

        void CompleteErase(uint eraseLayerID, string cacheNameImageFile);

        /// <summary>
        /// PrepareErase and Erase each return a uint, and CompleteErase takes an eraseLayerID plus
        /// a cache file name, while CancelErase takes no ID at all.
        /// </summary>
        uint Erase(uint eraseLayerID, string layerName);

        uint PrepareErase(uint operateOnLayerID, string layerName);

        #endregion [EraseTool]

        /// <summary>
        /// StartDocumentLoad and StopDocumentLoad form a pair, as do BeginUpdate and EndUpdate
        /// further down.
        /// </summary>
        void StartDocumentLoad();

        void StopDocumentLoad();

        void SetLuminosityMask(uint layerID);

        MiplImage GetCloneAndStampResult();

        void CompleteCloneAndStamp(uint cloneAndStampLayerID, MiplImage image, string layerName, string cacheNameImageFile);

        /// <summary>
        /// Returns a uint; CompleteCloneAndStamp and CancelCloneAndStamp both take a
        /// cloneAndStampLayerID.
        /// </summary>
        uint PrepareCloneAndStamp(uint operateOnLayerID);

        void CancelCloneAndStamp(uint cloneAndStampLayerID);

        void CancelErase();

        MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerId);

        MiplImage GetMergeLayersResult();

        MiplImage GetStampLayersResult();

        /// <summary>
        /// ignoreRotation defaults to false, so rotation is taken into account unless the caller
        /// passes true.
        /// </summary>
        void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false);

        /// <summary>
        /// isUpdatePreviewsAndMasks defaults to true; a caller that passes false can still run
        /// UpdatePreviewAndMasksAfterFlipRotate separately with a FlipRotateInfoDiff.
        /// </summary>
        void SetImageOrientation(FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks = true);

        TransformPreparedImages PrepareTransform(uint layerId);

        /// <summary>
        /// Defaults are matrixFromDoc false and appendCropTransform true; the WaitRender variant
        /// below takes the same parameters with the same defaults.
        /// </summary>
        void SetTransformMatrix(uint layerId, Matrix matrix, bool matrixFromDoc = false, bool appendCropTransform = true);

        void SetTransformMatrixWaitRender(uint layerId, Matrix matrix, bool matrixFromDoc = false, bool appendCropTransform = true);

        /// <summary>
        /// Returns Matrix?, so callers must handle null; matrixForDoc chooses which form of the
        /// matrix is requested.
        /// </summary>
        Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc);

        void ApplyFillImageModeTolayer(uint layerId);

        void UpdatePreviewAndMasksAfterFlipRotate(FlipRotateInfoDiff diff);

        /// <summary>
        /// Two overloads: one takes a pixel position, the other a PixelRGBFloat value that has
        /// already been read.
        /// </summary>
        TemperatureTintData GetTemperatureTint(Point pixelPosition);

        TemperatureTintData GetTemperatureTint(PixelRGBFloat pixel);

        void SetDefringe(uint layerId, double newValue);

        void SetChromaticAberration(uint layerId, double newValue);

        void SetAutoLensCorrection(uint layerId, double newValue);

        void BeginUpdate();

        void EndUpdate();

        /// <summary>
        /// Filters is fully qualified because inside Common.Core.Interfaces the bare name would
        /// resolve to the Common.Core.Interfaces.Filters namespace rather than to the enum.
        /// </summary>
        Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType);

        #endregion method
    }
}
