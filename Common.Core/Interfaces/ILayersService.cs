/*
 * Defines layer operations at the level of user actions. These include adding, removing, moving
 * and selecting layers, setting opacity, filter amount and blend mode, and running erase, clone
 * and stamp, merge, stamp, mapping mode and transform. Most members share names with
 * ILayersManager but take fewer parameters and return void more often. For example,
 * AddAdjustmentLayerAfterCurrent returns no ILayer here.
 */
namespace Common.Core.Interfaces
{
    using System.Collections.Generic;
    using System.Windows.Media;

    using Common.Core.DataModels;
    using Common.Core.DataModels.Parameters;
    using Common.Core.Interfaces.Filters;

    using Common.Infrastructure.Models.FlipRotate;

    using CyraTo;

    /// <summary>
    /// Сервис для осуществления основных функций, связанных со слоями
    /// </summary>
    public interface ILayersService
    {
        void AddAdjustmentLayerAfterCurrent();

        void AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName);

        void ChangeLayerEnabled(uint layerID);

        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID);

        void MoveLayer(uint layerID, uint moveOverLayerID);

        void RemoveLayer(uint layerID);

        void SetCurrentLayer(uint layerID);

        void SetCurrentLayout(uint layoutID);

        /// <summary>
        /// SetCurrentLayerOpacity and SetCurrentFiltersAmount take no layer ID; in both, the value
        /// parameter is named opacity.
        /// </summary>
        void SetCurrentLayerOpacity(double opacity);

        void SetCurrentFiltersAmount(double opacity);

        void SetLayerOpacity(uint layerID, double opacity);

        void PreviewUpdateOpacity(uint layerID, double opacity);

        void PreviewUpdateFiltersAmount(uint layerID, double opacity);

        void SetBlendMode(uint layerID, BlendModeEnum blendMode);

        void PreviewBlendMode(uint layerID, BlendModeEnum blendMode);

        void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode);

        ILayer GetCurrentLayer();

        ILayout GetCurrentLayout();

        IFilterDTO GetLensCorrectionFilter(uint layerID);

        IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID);

        bool IsCanContainLensCorrectionFilter(uint layerID);

        void SetAllFilterDisableForExtraFilter(uint layerID);

        void SetAllFilterEnableForExtraFilter(uint layerID);

        void SetShowHotPixels(bool show);

        void SetShowColdPixels(bool show);

        #region [EraseTool]

        /// <summary>
        /// Takes only the layer ID here, and CompleteCloneAndStamp takes a layer name, whereas the
        /// ILayersManager versions also ask for a cache file name and, for clone and stamp, the
        /// image.
        /// </summary>
        void CompleteErase(uint eraseLayerID);

        uint Erase(uint eraseLayerID, string layerName);

        uint PrepareErase(uint operateOnLayerID, string layerName);

        #endregion [EraseTool]

        void SetLuminosityMask(uint layerID);

        void CompleteCloneAndStamp(uint eraseLayerID, string layerName);

        uint PrepareCloneAndStamp(uint operateOnLayerID);

        void CancelCloneAndStamp(uint cloneAndStampLayerID);

        void MergeLayers(bool onlyVisible);

        void StampLayers();

        /// <summary>
        /// Has no ignoreRotation flag, unlike ILayersManager.SetImageMappingMode, and
        /// SetTransformMatrix below drops the matrixFromDoc and appendCropTransform flags.
        /// </summary>
        void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode);

        TransformPreparedImages PrepareTransform(uint layerId);

        void SetTransformMatrix(uint layerId, Matrix matrix);

        /// <summary>
        /// Filters is fully qualified because the bare name would resolve to the
        /// Common.Core.Interfaces.Filters namespace.
        /// </summary>
        Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType);

        void SetLayerName(uint layerId, string name);
    }
}
