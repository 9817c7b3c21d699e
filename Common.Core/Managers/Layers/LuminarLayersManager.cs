/*
 * Adds UI notification on top of the base layer manager. Each public override does the base work,
 * mostly between BeginUpdate and an EndUpdate variant so that the changes are grouped. It then
 * tells the UI controller about the new or changed layer and filter group. A callback registered
 * with the processing manager at construction reacts to image-load progress.
 */
using System;
using System.Linq;
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using CyraTo;

namespace Common.Core.Managers.Layers
{
    /// <summary>
    /// Менеджер слоев-фильтров утилиты LuminarAI
    /// </summary>
    public class LuminarLayersManager : LayersManager
    {
        /// <summary>
        /// Same controller passed to the base constructor, kept here to raise layer, filter and
        /// load-state events.
        /// </summary>
        private UIController _uiController;

        /// <summary>
        /// loading..
        /// </summary>
        /// <returns></returns>
        public override ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            // Base layer creation, the optional original replacement, initial filters and the
            // default workspace all happen inside one update, which closes with
            // EndUpdateWaitRender rather than EndUpdate.
            BeginUpdate();
            ILayer baseLayer = AddInitialImageLayer(image, cacheNameImageFile, layerName, false);
            if (middleImage != null)
                ChangeOriginal(middleImage);

            SetCurrentLayerBase(baseLayer.ID);
            AddInitialFilters(baseLayer);
            SetWorkspaceBase(baseLayer.ID, AppStorages.WorkspacesList.GetDefaultWorkspaceId());
            EndUpdateWaitRender();
            return baseLayer;
        }

        /// <summary>
        /// Добавление корректирующего слоя после выделеного
        /// </summary>
        public override Interfaces.ILayer AddAdjustmentLayerAfterCurrent()
        {
            // Reads CurrentLayer.ID directly, so a null CurrentLayer throws
            // NullReferenceException.
            return AddAdjustmentLayerAfterLayer(CurrentLayer.ID);
        }

        /// <summary>
        /// Добавление корректирующего слоя после
        /// </summary>
        public override Interfaces.ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null)
        {
            ILayer layer = AddAdjustmentLayerAfterLayerBase(afterLayerID, id);

            // The UI first learns of the layer and the layer it follows. The layer then becomes
            // current with an "empty" workspace, and the filter group is sent last.
            _uiController.RaiseLayerAdded(layer, afterLayerID);
            SetCurrentLayer(layer.ID);
            SetWorkspaceBase(layer.ID, "empty");
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup, null);

            return layer;
        }

        /// <summary>
        /// загрузка нового изображения
        /// </summary>
        public override ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            return AddImageLayerAfterLayer(new AddImageLayerParameters(image, layerName, fileName, CurrentLayer.ID, false));
        }

        /// <summary>
        /// загрузка нового изображения
        /// </summary>
        public override ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters)
        {
            // A null image returns null with no layer created and no UI event.
            if (parameters.MiplImage == null)
            {
                return null;
            }

            ILayer layer = AddImageLayerWithInitialFilterBase(parameters);

            // Same notification order as for adjustment layers: layer added, made current, "empty"
            // workspace, then filter group.
            _uiController.RaiseLayerAdded(layer, parameters.LayerAfterId);
            SetCurrentLayer(layer.ID);
            SetWorkspaceBase(layer.ID, "empty");
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup, null);

            return layer;
        }

        /// <summary>
        /// Обновление параметров вариации
        /// </summary>
        public override void UpdateFilterGroup(uint layerID, Interfaces.Filters.IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return;
            }
            BeginUpdate();
            // The UI is notified only after EndUpdate, and not at all when ForceSetPresetBase
            // returns null.
            Interfaces.Filters.IFiltersGroupDTO updatedFilterGroup = ForceSetPresetBase(layerID, presetData);
            EndUpdate();
            if (updatedFilterGroup != null)
            {
                _uiController.RaiseFiltersGroupChanged(layerID, updatedFilterGroup, null);
            }
        }

        public LuminarLayersManager(IProcessingManager processingManager, CacheManager cacheManager, IImageStorage imageStorage, UIController uiController, INumberGeneratorService numberGenerator)
            : base(processingManager, cacheManager, imageStorage, uiController, numberGenerator)
        {
            _uiController = uiController;
            // Registered after the base constructor runs, so ProcessingManager is available; every
            // processor update then runs ImageProcessorUpdateCallback.
            ProcessingManager.SetImageProcessorUpdateCallback(ImageProcessorUpdateCallback);
        }

        public override void ResetAllFilters(uint layerID)
        {
            // The layer is fetched before the reset, so that one instance serves the preset flag,
            // the brush refreshes and the event afterward.
            var currentLayer = GetLayer(layerID);
            BeginUpdate();
            ResetAllFiltersBase(layerID);
            EndUpdate();

            SetIsPresetChangedAfterChangedFilters(currentLayer);
            
            // Filters from the dodge-burn and sunlight-rays lookups each get UpdateBrushState
            // after their values are reset.
            GetFiltersListDodgeBurnBase(currentLayer).ForEach(UpdateBrushState);
            GetFiltersListSunLightRaysBase(currentLayer).ForEach(UpdateBrushState);

            _uiController.RaiseFiltersGroupChanged(layerID, currentLayer.FiltersGroup, null);
        }

        private void ImageProcessorUpdateCallback()
        {
            var currentLoadState = (ImageLoadState)GetCurrentLoadState();
            // A failed load stage is reported to the UI as is, and no further handling is done.
            if (currentLoadState.Equals(ImageLoadState.Error))
            {
                _uiController.RaiseImageLoadStateChanged(currentLoadState);
                return;
            }
            // When the stored load state is not yet a valid initial state, image info is taken
            // from the base layer and stored along with the state. Filters reset for that state
            // are rendered from the original, and each is then reported to the UI. Otherwise only
            // a fit-to-screen zoom render is queued.
            if (!ImageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                var layer = Layers.FirstOrDefault(l => l.IsBaseLayer);
                currentLoadState.ImageInfo = ImageStorage.GetImageInfo(layer);
                ImageStorage.SetImageInfo(currentLoadState.ImageInfo);
                ImageStorage.ImageState.ImageLoadState = currentLoadState;

                BeginUpdate();
                var resetFilters = ResetFiltersOnImageLoadStateChanged();
                EndUpdateRenderOriginal();

                for (int index = 0; index < resetFilters.Count; index++)
                {
                    _uiController.RaiseFilterUpdated(layer.ID, resetFilters[index]);
                }
            }
            else
            {
                AddRenderFitToScreenZoom();
            }
            // Every non-error path ends by reporting the load state, after any per-filter updates.
            _uiController.RaiseImageLoadStateChanged(currentLoadState);
        }
    }
}
