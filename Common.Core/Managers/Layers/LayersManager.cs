using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Filters;
using Common.Core.Storages;
using Common.Infrastructure;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
namespace Common.Core.Managers.Layers
{
    using Filters = Common.Infrastructure.Enums.Filters;
    public class LayersManager : LayersManagerBase, ILayersManager
    {
        private UIController _uiController;
        private List<uint> _eraseLayersIds = new List<uint>();
        private uint? _cloneAndStampLayerID;
        private bool _doShowColdPixels;
        private bool _doShowHotPixels;
        private bool _lastDoShowColdPixels;
        private bool _lastDoShowHotPixels;
        public LayersManager(IProcessingManager processingManager, CacheManager cacheManager, IImageStorage imageStorage, UIController uiController, INumberGeneratorService numberGenerator) : base(processingManager, cacheManager, imageStorage, numberGenerator)
        {
            _uiController = uiController;
        }

        public void SetCurrentLayer(uint layerID)
        {
            SetCurrentLayerBase(layerID);
            BeginUpdate();
            // The enabled state is recalculated against the new current layer, and one event is
            // raised for each layer that changed.
            ChangeLayersEnabled(CurrentLayer).ForEach(x => _uiController.RaiseLayerEnabledChanged(x));
            EndUpdate();
            _uiController.RaiseCurrentLayerChanged(CurrentLayer);
            _uiController.RaiseCurrentLayoutChanged(CurrentLayout);
            _uiController.RaiseCurrentFilterChanged(CurrentFilter);
            _uiController.RaiseFiltersGroupChanged(layerID, CurrentLayer.FiltersGroup);
        }

        public void SetCurrentLayout(uint layoutID)
        {
            SetCurrentLayoutBase(layoutID);
            _uiController.RaiseCurrentLayoutChanged(CurrentLayout);
            _uiController.RaiseCurrentFilterChanged(CurrentFilter);
        }

        /// <summary>
        /// Will be implement in other Project only
        /// because we use layerManagerBase
        /// Function simplified the stuff
        /// </summary>
        /// <param name="image">MiplImage</param>
        /// <param name="cacheNameImageFile">name cache</param>
        /// <param name="layerName">layer name</param>
        /// <param name="middleImage">middle image</param>
        /// <param name="isNewDocument">is new created document</param>
        /// <returns>ILayer object</returns>
        public virtual ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            // The base implementation loads nothing and always returns null.
            return null;
        }

        /// <summary>
        /// Adds new adjustment layer after current layer
        /// </summary>
        /// <returns>new layer</returns>
        public virtual ILayer AddAdjustmentLayerAfterCurrent()
        {
            return AddAdjustmentLayerAfterLayer(CurrentLayer.ID);
        }

        /// <summary>
        /// Adds new adjustment layer after another layer
        /// </summary>
        /// <returns>new layer</returns>
        public virtual ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null)
        {
            var adjustmentLayer = AddAdjustmentLayerAfterLayerBase(afterLayerID, id);
            // A caller-supplied id means the layer is being restored, so the filter group is not
            // created anew.
            if (!id.HasValue)
                CreateFilterGroup(adjustmentLayer);
            _uiController.RaiseLayerAdded(adjustmentLayer, afterLayerID);
            SetCurrentLayer(adjustmentLayer.ID);
            return adjustmentLayer;
        }

        /// <summary>
        /// Adds new image layer after current layer
        /// </summary>
        /// <param name="image">new image</param>
        /// <param name="layerName">layer name</param>
        /// <param name="fileName">file name</param>
        /// <returns>new layer</returns>
        public virtual ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            return AddImageLayerAfterLayer(new AddImageLayerParameters(image, layerName, fileName, CurrentLayer.ID, false));
        }

        /// <summary>
        /// Adds new image layer after another layer
        /// </summary>
        /// <param name="parameters">new parameters</param>
        /// <returns>new layer</returns>
        public virtual ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters)
        {
            // This is read before the null image check. An explicit Id again means a restore, and
            // a new filter group is created only for new layers.
            bool createGroup = !parameters.Id.HasValue;

            if (parameters.MiplImage == null)
                return null;

            ILayer imageLayer = AddImageLayerAfterLayerBase(parameters, false);

            if (createGroup)
                CreateFilterGroup(imageLayer);

            _uiController.RaiseLayerAdded(imageLayer, parameters.LayerAfterId);
            SetCurrentLayer(imageLayer.ID);
            return imageLayer;
        }

        /// <summary>
        /// Remove layer from project
        /// </summary>
        /// <param name="layerID">ID of layer</param>
        public void RemoveLayer(uint layerID)
        {
            // The layer returned by the base call becomes the current layer. The removal event is
            // raised afterwards either way.
            ILayer layer = RemoveLayerBase(layerID);
            if (layer != null)
                SetCurrentLayer(layer.ID);

            _uiController.RaiseLayerRemoved(layerID);
        }

        /// <summary>
        /// Remove layers from project
        /// </summary>
        /// <returns>id of the layer returned by the last removal</returns>
        public uint RemoveLayers(bool onlyVisible)
        {
            // Base layers are never removed. With onlyVisible set, only layers whose LayerEnabled
            // is Enabled are taken, so hidden layers survive.
            uint[] layersIds = onlyVisible ? Layers.Where(l => l.LayerEnabled == LayerEnabledEnum.Enabled && !l.IsBaseLayer).Select(l => l.ID).ToArray() : Layers.Where(l => !l.IsBaseLayer).Select(l => l.ID).ToArray();
            ILayer layer = null;
            for (int i = 0; i < layersIds.Length; i++)
            {
                layer = RemoveLayerBase(layersIds[i]);
                _uiController.RaiseLayerRemoved(layersIds[i]);
            }

            // Only the removal of the last id is returned. When no non-base layer matches, the
            // loop never runs and the id of the current layer is returned.
            return layer != null ? layer.ID : CurrentLayer.ID;
        }

        /// <summary>
        /// Removes filter from project
        /// </summary>
        /// <param name="filterID">filter id</param>
        public void RemoveFilter(uint filterID)
        {
            RemoveFilter(CurrentLayer.ID, filterID);
        }

        /// <summary>
        /// Removes all filter from project
        /// </summary>
        /// <param name="layerID">filter id</param>
        public void RemoveAllFilter(uint layerID)
        {
            ILayer layer = GetLayer(layerID);
            BeginUpdate();
            // The filters are copied with ToList before the loop because RemoveFilterBase changes
            // the same collection while it is being iterated.
            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                RemoveFilterBase(layer, filter.ID);
            });
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(layer);
            SetIsWorkspaceChangedAfterChangedFilters(layer);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// Removes filter from project
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="filterID">filter id</param>
        public void RemoveFilter(uint layerID, uint filterID)
        {
            ILayer layer = GetLayer(layerID);

            BeginUpdate();
            RemoveFilterBase(layer, filterID);
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(layer);
            SetIsWorkspaceChangedAfterChangedFilters(layer);
            _uiController.RaiseFilterRemoved(layerID, filterID);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// Move layer in project
        /// </summary>
        /// <param name="layerID">layer ID to move</param>
        /// <param name="moveOverLayerID">over layer id</param>
        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            BeginUpdate();
            MoveLayerBase(layerID, moveOverLayerID);
            // After a move, the enabled state is recalculated for the current layer inside the
            // same batch. Unlike SetCurrentLayer, no per-layer events are raised.
            ChangeLayersEnabled(CurrentLayer);
            EndUpdate();
            _uiController.RaiseLayerMoved(layerID, moveOverLayerID);
        }

        /// <summary>
        /// Set layer opacity
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="opacity">opacity value 0.0 - 1.0</param>
        public void SetLayerOpacity(uint layerID, double opacity)
        {
            SetLayerOpacityBase(layerID, opacity);
            _uiController.RaiseLayerOpacityChanged(GetLayer(layerID), opacity);
        }

        /// <summary>
        /// Sets filter opacity
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="filterID">filter id</param>
        /// <param name="opacity">opacity value 0.0 - 1.0</param>
        public void SetFilterOpacity(uint layerID, uint filterID, double opacity)
        {
            SetFilterOpacityBase(layerID, filterID, opacity);
            _uiController.RaiseFilterChanged(GetLayer(layerID), GetFilter(layerID, filterID));
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Sets Amount of extra filter - work only on extra filter
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="newAmount">opacity of filters value 0.0 - 1.0</param>
        public void SetFiltersAmount(uint layerID, double newAmount)
        {
            SetFiltersAmountBase(layerID, newAmount);
            _uiController.RaiseFiltersAmountChanged(GetLayer(layerID), newAmount);
        }

        /// <summary>
        /// Set layer modyfied flag as true after modify mask texture
        /// </summary>
        /// <param name="layerID">layer id</param>
        public void SetLayerOriginalTextureModyfied(uint layerID)
        {
            ILayer layer = GetLayer(layerID);
            SetLayerOriginalTextureModyfiedBase(layer);
        }

        /// <summary>
        /// Sets filter enabled
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="filterID">filter id</param>
        /// <param name="isEnable">filter enable in project</param>
        public void SetFilterEnabled(uint layerID, uint filterID, bool isEnable)
        {
            SetFilterEnabledBase(layerID, filterID, isEnable);
            _uiController.RaiseFilterChanged(GetLayer(layerID), GetFilter(layerID, filterID));
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Sets all filter from filter's group disabled
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public void SetAllFilterDisableForExtraFilter(uint layerID)
        {
            BeginUpdate();
            SetAllFilterDisableForExtraFilterBase(layerID);
            EndUpdate();
        }

        /// <summary>
        /// Sets all filter from filter's group enabled
        /// </summary>
        /// <param name="layerID">layer's filter's id</param>
        public void SetAllFilterEnableForExtraFilter(uint layerID)
        {
            BeginUpdate();
            SetAllFilterEnableForExtraFilterBase(layerID);
            EndUpdate();
        }

        /// <summary>
        /// Clones filters group for new preset
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public IFiltersGroupDTO CloneFiltersGroupForNewPreset(uint layerID)
        {
            return CloneFiltersGroupForNewPresetBase(layerID);
        }

        /// <summary>
        /// Sets layer blend mode
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="blendMode">blend mode</param>
        public void SetLayerBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            SetLayerBlendModeBase(layerID, blendMode);
            _uiController.RaiseLayerBlendModeChanged(GetLayer(layerID), blendMode);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Previewing blend mode use on mouse over
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="blendMode">blend mode</param>
        public void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            PreviewBlendModeBase(layerID, blendMode);
        }

        /// <summary>
        /// Returns blend mode after preview
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="blendMode">blend mode</param>
        public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
        {
            ReturnBlendModeAfterPreviewBase(layerID, blendMode);
        }

        /// <summary>
        /// Set filter blend mode
        /// </summary>
        /// <param name="layerID">layerr's id</param>
        /// <param name="filterID">filter's id</param>
        /// <param name="blendMode">blend mode</param>
        public void SetFilterBlendMode(uint layerID, uint filterID, BlendModeEnum blendMode)
        {
            SetFilterBlendModeBase(layerID, filterID, blendMode);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));

            // The blend mode and preset flag are set even when the filter cannot be found. Only
            // the UI event is skipped.
            IFilterDTO filter = GetFilter(layerID, filterID);
            if (filter == null)
                return;

            _uiController.RaiseFilterUpdated(layerID, filter);
        }

        /// <summary>
        /// Changes a layer visibility
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public void ChangeLayerEnabled(uint layerID)
        {
            ChangeLayerEnabledBase(layerID);
            _uiController.RaiseLayerEnabledChanged(GetLayer(layerID));
        }

        /// <summary>
        /// Set filter wrapper - MIPL specyfic
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="filterID">filter's is</param>
        /// <param name="isFilterWrapped">is wrapped</param>
        public void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped)
        {
            SetFilterWrappedBase(layerID, filterID, isFilterWrapped);
            _uiController.RaiseFilterChanged(GetLayer(layerID), GetFilter(layerID, filterID));
        }

        /// <summary>
        /// Updates layer preset
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="presetData">preset data</param>
        public virtual void UpdateFilterGroup(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
                return;

            BeginUpdate();
            // A null group means nothing changed, and no event is raised.
            IFiltersGroupDTO group = SetPresetBase(layerID, presetData);
            EndUpdate();
            if (group != null)
                _uiController.RaiseFiltersGroupChanged(layerID, group);
        }

        /// <summary>
        /// Update workspace for current layer
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="workspaceId">workspace id</param>
        public void SetWorkspace(uint layerID, string workspaceId)
        {
            BeginUpdate();
            IFiltersGroupDTO group = SetWorkspaceBase(layerID, workspaceId);
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
            if (group != null)
                _uiController.RaiseFiltersGroupChanged(layerID, group);
        }

        /// <summary>
        /// Prepaire filter dodge&burn
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID)
        {
            PrepareFilterDodgeBurnBase(layerID, filterDodgeBurnID);
        }

        /// <summary>
        /// Return filter
        /// </summary>
        /// <param name="filterDodgeBurn">filter</param>
        /// <returns>IFilterDTO</returns>
        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return GetFilterDodgeBurnBase(filterDodgeBurn);
        }

        /// <summary>
        /// Return Filters list
        /// </summary>
        public List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer)
        {
            return GetFiltersListDodgeBurnBase(parentLayer);
        }

        /// <summary>
        /// Return FilterDTO with Lens Correction Filter
        /// </summary>
        /// <param name="layerID">ID of layer</param>
        /// <returns>FilterDTO if exists</returns>
        public IFilterDTO GetLensCorrectionFilter(uint layerID)
        {
            return GetLensCorrectionBase(layerID, false);
        }

        /// <summary>
        /// Returns FilterDTO with Lens Correction Filter
        /// </summary>
        /// <param name="layerID">ID of layer</param>
        /// <returns>FilterDTO</returns>
        public IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID)
        {
            return GetLensCorrectionBase(layerID, true);
        }

        /// <summary>
        /// Checks if given layer can contain Lens Correction Filter
        /// </summary>
        /// <param name="layerID">ID of layer</param>
        /// <returns>True if can create</returns>
        public bool IsCanContainLensCorrectionFilter(uint layerID)
        {
            return IsCanContainLensCorrectionFilterBase(layerID);
        }

        public void SetImageOrientation(FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks)
        {
            // The new orientation is always stored. Masks and previews are transformed only on
            // request, using the difference held in flipRotateInfo.
            ImageOrientationEnum orientation = flipRotateInfo.GetImageOrientation();
            SetImageOrientationBase(orientation);

            if (isUpdatePreviewsAndMasks)
                UpdatePreviewAndMasksAfterFlipRotate(flipRotateInfo.FlipRotateInfoDifference);
        }

        /// <summary>
        /// Sets filter active in project and make it visible in UI
        /// </summary>
        /// <param name="filterID">filter id</param>
        public void SelectFilter(uint filterID)
        {
            IFilterDTO filter = SelectFilterBase(filterID);
            _uiController.RaiseCurrentLayoutChanged(filter);
            _uiController.RaiseCurrentFilterChanged(filter);
        }

        /// <summary>
        /// Adds new filter to current selected layer
        /// </summary>
        /// <param name="filterName">string name of filter</param>
        public void AddFilter(string filterName)
        {
            AddFilter(CurrentLayer.ID, filterName);
        }

        /// <summary>
        /// Adds new filter to given layer
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="filterName">string name of filter</param>
        /// <param name="historyFilter">filter for history</param>
        public void AddFilter(uint layerID, string filterName, IFilterDTO historyFilter = null)
        {
            ILayer layer = GetLayer(layerID);
            if (layer == null)
                return;
            BeginUpdate();
            IFilterDTO filter = AddFilterBase(layerID, filterName, historyFilter);
            EndUpdate();
            // A null filter means nothing was added, and neither the flags nor the UI are touched.
            if (filter != null)
            {
                SetIsPresetChangedAfterChangedFilters(layer);
                SetIsWorkspaceChangedAfterChangedFilters(layer);

                _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filter);
            }
        }

        /// <summary>
        /// Sets layer name
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="name">new layer name</param>
        public void SetLayerName(uint layerID, string name)
        {
            ILayer layer = GetLayer(layerID);
            if (layer == null)
                return;

            SetLayerNameBase(layer, name);
            _uiController.RaiseLayerNameChanged(layerID, name);
        }

        /// <summary>
        /// Preparing erase layer
        /// </summary>
        /// <param name="layerID">layer's ID</param>
        /// <param name="layerName">layer's name</param>
        /// <returns>layer's id</returns>
        public uint PrepareErase(uint layerID, string layerName)
        {
            MiplImage imagePreparedForMorph = PrepareEraseBase();
            if (imagePreparedForMorph == null)
            {
                // Zero means no session was started, and nothing was changed.
                return 0;
            }

            BeginUpdate();

            // The hot and cold pixel display state is saved before it is switched off so the
            // session can restore it. CompleteErase, CancelErase, CompleteCloneAndStamp and
            // CancelCloneAndStamp turn each overlay back on only if it was on here.
            _lastDoShowColdPixels = _doShowColdPixels;
            _lastDoShowHotPixels = _doShowHotPixels;
            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(false);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(false);
            }

            // An erase session adds two layers: an "erase_bottom" layer placed after layerID and
            // the named erase layer placed after it. Both come from the same prepared image.
            ILayer eraseLayerBottom = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(imagePreparedForMorph, "erase_bottom", String.Empty, layerID, true));
            ILayer eraseLayer = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(imagePreparedForMorph, layerName, String.Empty, eraseLayerBottom.ID, true));

            // Both ids are recorded so that Erase, CompleteErase and CancelErase can remove the
            // whole pair later. The list holds the ids of the current session only.
            _eraseLayersIds.Add(eraseLayerBottom.ID);
            _eraseLayersIds.Add(eraseLayer.ID);

            EndUpdateWaitRender();

            return eraseLayer.ID;
        }

        /// <summary>
        /// Erase all layer's erase in one layer
        /// </summary>
        /// <param name="eraseLayerID">erase layer's id</param>
        /// <param name="layerName">anme of new layer</param>
        /// <returns>new edit layer's id</returns>
        public uint Erase(uint eraseLayerID, string layerName)
        {
            MiplImage image = EraseBase(eraseLayerID);
            if (image == null)
            {
                return 0;
            }

            BeginUpdate();
            // The new pair is added after eraseLayerID before the old pair is removed, so it is
            // placed relative to a layer that still exists. The old ids are removed afterwards.
            ILayer eraseLayerBottom = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, "erase_bottom", String.Empty, eraseLayerID, true));
            ILayer eraseLayer = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, layerName, String.Empty, eraseLayerBottom.ID, true));

            // This removes every layer of the previous pair, including eraseLayerID itself. The
            // list is then reset to hold only the new pair.
            foreach (uint layerId in _eraseLayersIds)
            {
                RemoveLayerBase(layerId);
            }

            _eraseLayersIds.Clear();
            _eraseLayersIds.Add(eraseLayerBottom.ID);
            _eraseLayersIds.Add(eraseLayer.ID);
            EndUpdateWaitRender();
            return eraseLayer.ID;
        }

        /// <summary>
        /// End of erase operation.
        /// Check if layer is correct and update to new one.
        /// </summary>
        /// <param name="eraseLayerID">erase layer's id</param>
        public void CompleteErase(uint eraseLayerID, string cacheNameImageFile)
        {
            ILayer layer = GetLayer(eraseLayerID);
            if (layer == null)
            {
                return;
            }

            // The cache file name is set before the update batch begins. Setting it is not part of
            // the batched render.
            SetLayerCacheNameImageFileBase(layer, cacheNameImageFile);
            BeginUpdate();
            // The finished erase layer is kept and every other layer of the session, such as its
            // "erase_bottom" partner, is removed. If eraseLayerID is not in the list, all recorded
            // layers are removed and the layer stays.
            foreach (uint layerId in _eraseLayersIds)
            {
                if (layerId != eraseLayerID)
                    RemoveLayerBase(layerId);
            }

            _eraseLayersIds.Clear();
            SetLayerOriginalTextureModyfiedBase(layer);

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(true);
            }

            // The layer already exists in the model. Only now is the user interface told about it,
            // because the session layers were added through base calls that raise no LayerAdded
            // event.
            _uiController.RaiseLayerAdded(layer, CurrentLayer.ID);
            SetCurrentLayer(layer.ID);
            EndUpdateWaitRender();
        }

        /// <summary>
        /// Sets layer's mask from luminosity
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public void SetLuminosityMask(uint layerID)
        {
            SetLuminosityMaskBase(layerID);
            // The processor state is copied from the zoom view before the mask refresh starts, so
            // the refresh sees the new luminosity mask.
            CopyProcessorFromZoom();
            LayerMaskUpdate(layerID);
        }

        /// <summary>
        /// Preparing clone and stamp layer
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <returns>layer's id</returns>
        public uint PrepareCloneAndStamp(uint layerID)
        {
            MiplImage image = PrepareCloneAndStampBase();
            if (image == null)
            {
                return 0;
            }

            BeginUpdate();

            _lastDoShowColdPixels = _doShowColdPixels;
            _lastDoShowHotPixels = _doShowHotPixels;
            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(false);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(false);
            }

            // A clone-and-stamp session keeps a single layer, placed after layerID. Its id is kept
            // in _cloneAndStampLayerID until the session completes or is cancelled.
            ILayer cloneAndStampLayer = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, "clone_and_stamp", String.Empty, layerID, true, true));
            _cloneAndStampLayerID = cloneAndStampLayer.ID;

            EndUpdateWaitRender();

            return _cloneAndStampLayerID.Value;
        }

        /// <summary>
        /// Finish the current clone and stamp process, and get the result of the clone and stamp as new image (including all of the operations simulated)
        /// </summary>
        /// <returns>a MiplImage object contains a flatten image from 2 visible layer - clone and stamp layer and original image</returns>
        public MiplImage GetCloneAndStampResult()
        {
            return CompleteCloneAndStampBase();
        }

        /// <summary>
        /// End of clone and stamp operation.
        /// Check if layer is correct and update to new one.
        /// </summary>
        /// <param name="cloneAndStampLayerID">clone and stamp layer's id</param>
        public void CompleteCloneAndStamp(uint cloneAndStampLayerID, MiplImage image, string layerName, string cacheNameImageFile)
        {
            ILayer layer = GetLayer(cloneAndStampLayerID);
            if (layer == null)
            {
                return;
            }

            BeginUpdate();
            // The layer removed is the one held in _cloneAndStampLayerID, not
            // cloneAndStampLayerID. If no session was prepared, .Value throws
            // InvalidOperationException.
            RemoveLayerBase(_cloneAndStampLayerID.Value);

            // The result layer is placed after the session layer's id, which was removed just
            // above. Clearing _cloneAndStampLayerID afterwards ends the session.
            ILayer newLayer = AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, layerName, cacheNameImageFile, layer.ID, true, true));
            SetLayerOriginalTextureModyfiedBase(newLayer);
            _cloneAndStampLayerID = null;

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(true);
            }

            _uiController.RaiseLayerAdded(newLayer, CurrentLayer.ID);
            SetCurrentLayer(newLayer.ID);
            EndUpdateWaitRender();
        }

        /// <summary>
        /// Cancel clone and stamp operation on image
        /// </summary>
        /// <param name="cloneAndStampLayerID"></param>
        public void CancelCloneAndStamp(uint cloneAndStampLayerID)
        {
            ILayer layer = GetLayer(cloneAndStampLayerID);
            if (layer == null)
            {
                return;
            }

            BeginUpdate();

            // The processing manager leaves clone-and-stamp mode first, then the overlays are
            // restored and the session layer is removed, all in one update batch.
            ProcessingManager.ExitCloneAndStampMode();

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(true);
            }

            RemoveLayerBase(_cloneAndStampLayerID.Value);
            _cloneAndStampLayerID = null;
            EndUpdateWaitRender();
        }

        /// <summary>
        /// Cancel erase operation on image
        /// </summary>
        public void CancelErase()
        {
            // A cancel with no erase session in progress does nothing. In that case the hot and
            // cold pixel display is left untouched.
            if (_eraseLayersIds == null || _eraseLayersIds.Count == 0)
            {
                return;
            }

            BeginUpdate();
            foreach (uint eraseId in _eraseLayersIds)
            {
                RemoveLayerBase(eraseId);
            }

            _eraseLayersIds.Clear();

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(true);
            }

            EndUpdateWaitRender();
        }

        /// <summary>
        /// Set transformation matrix for layer
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="matrix">transform matrix</param>
        /// <param name="transformFromDoc">if it is matrix from doc - should be false for UI side - will calculate and set zoom correction for matrix</param>
        /// <param name="appendCropTransform">add crop transformation to transformation matrix - should be default "true"</param>
        public void SetTransformMatrix(uint layerID, Matrix matrix, bool transformFromDoc = false, bool appendCropTransform = true)
        {
            SetTransformMatrixBase(layerID, matrix, transformFromDoc, appendCropTransform);
        }

        /// <summary>
        /// Set transformation matrix for layer - wait for render
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="matrix">transform matrix</param>
        /// <param name="transformFromDoc">if it is matrix from doc - should be false for UI side - will calculate and set zoom correction for matrix</param>
        /// <param name="appendCropTransform">add crop transformation to transformation matrix - should be default "true"</param>
        public void SetTransformMatrixWaitRender(uint layerID, Matrix matrix, bool transformFromDoc = false, bool appendCropTransform = true)
        {
            BeginUpdate();
            SetTransformMatrixBase(layerID, matrix, transformFromDoc, appendCropTransform);
            EndUpdateWaitRender();
        }

        /// <summary>
        /// Returns layer's current GPU transformation matrix
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc = false)
        {
            return GetTransformMatrixBase(layerID, matrixForDoc);
        }

        /// <summary>
        /// Returns mask Miplempty
        /// </summary>
        /// <param name="layerId">layer's id</param>
        /// <returns>miplmaskempty viaable to edit</returns>
        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerId)
        {
            return GetMaskEmptyParametersBase(layerId);
        }

        /// <summary>
        /// Set layer's mask
        /// </summary>
        /// <param name="id">layer's id</param>
        /// <param name="isUpdateOnlyPreview">update only mask preview</param>
        public void LayerMaskUpdate(uint id, bool isUpdateOnlyPreview = false)
        {
            // The mask is rebuilt on a thread-pool task, so this method returns before the UI
            // event is raised. The id is first looked up as a layer and, failing that, as a
            // filter. If it matches neither, nothing is raised.
            Task.Run(() =>
            {
                ILayer layer = GetLayer(id);
                if (layer != null)
                {
                    BitmapSource newMask = LayerMaskUpdateBase(layer, isUpdateOnlyPreview);
                    _uiController.RaiseLayerMaskChanged(layer.ID, newMask);
                    return;
                }

                IFilterDTO filter = GetFilter(id);
                if (filter != null)
                {
                    BitmapSource newMask = FilterMaskUpdateBase(filter, isUpdateOnlyPreview);
                    _uiController.RaiseFilterMaskChanged(filter.ID, newMask);
                    return;
                }
            });
        }

        /// <summary>
        /// Sets opacity of preview on layer - this value not change state in database
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="newOpacity">new layer's opacity</param>
        public void PreviewSetOpacity(uint layerID, double newOpacity)
        {
            PreviewSetOpacityBase(layerID, newOpacity);
            _uiController.RaiseLayerOpacityChanged(GetLayer(layerID), newOpacity);
        }

        /// <summary>
        /// Sets amount of all effect in mihcky amount type
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="newAmount">new value fo filters group</param>
        public void PreviewSetFiltersAmount(uint layerID, double newAmount)
        {
            PreviewSetFiltersAmountBase(layerID, newAmount);
            _uiController.RaiseFiltersAmountChanged(GetLayer(layerID), newAmount);
        }

        /// <summary>
        /// Sets opacity of preview of layer's filter - this value set only in UI and MIPL - not real value
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="filterID">filter's id</param>
        /// <param name="newOpacity">new fitler opacity</param>
        public void PreviewSetOpacityFilter(uint layerID, uint filterID, double newOpacity)
        {
            PreviewSetOpacityFilterBase(layerID, filterID, newOpacity);
            _uiController.RaiseEffectUpdated(layerID, filterID);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Sets filter's parameters value on one layer and this filter
        /// Returns True if value set, False if value not set but processing occured
        /// </summary>
        public List<Tuple<IEffectDTO, bool>> SetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            List<Tuple<IEffectDTO, bool>> results = new List<Tuple<IEffectDTO, bool>>();
            // All values are applied in one update batch. Each pair keeps its own success flag, in
            // input order.
            BeginUpdate();
            foreach (var pair in effectValuePairs)
            {
                bool result = SetEffectParameter(pair.Item1, pair.Item2);
                results.Add(new Tuple<IEffectDTO, bool>(pair.Item1, result));
            }

            EndUpdate();

            return results;
        }

        /// <summary>
        /// Sets filter's parameters value on one layer and this filter
        /// Returns True if value set, False if value not set but processing occured
        /// </summary>
        public bool SetEffectParameter(IEffectDTO effect, double value)
        {
            // The effect must be an EffectDTO. Any other IEffectDTO throws InvalidCastException
            // here.
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            bool isLensCorrectionFilter = false;

            // Lens correction is recognised by this exact effect name. Any other name is treated
            // as an ordinary effect.
            if (effect.EffectName == "MIPLLensCorrectionEffect")
            {
                isLensCorrectionFilter = true;
            }

            // A null result means the value was not set, and no UI event is raised.
            IEffectDTO updatedEffect = SetEffectParameterBase(effect, value, isLensCorrectionFilter);
            if (updatedEffect == null)
            {
                return false;
            }

            _uiController.RaiseEffectUpdated(layerID, filterID, updatedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
            return true;
        }

        /// <summary>
        /// Sets filter's parameters value on one layer and this filter
        /// </summary>
        public void PreviewSetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            BeginUpdate();
            foreach (var pair in effectValuePairs)
            {
                PreviewSetEffectParameter(pair.Item1, pair.Item2);
            }

            EndUpdate();
        }

        /// <summary>
        /// Sets filter's parameters value on one layer and this filter - works as preview - uncommited
        /// </summary>
        public void PreviewSetEffectParameter(IEffectDTO effect, double value)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            IEffectDTO updatedEffect = PreviewSetEffectParameterBase(effect, value);
            if (updatedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerID, filterID, updatedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Sets info for filter's parameters on one layer and this filter
        /// </summary>
        public void SetParameterOptinalDataInfo(IEffectDTO effect, object optionalDataInfo)
        {
            SetParameterOptionalDataInfoBase(effect, optionalDataInfo);
        }

        /// <summary>
        /// Sets filter's parameters optional data value on one layer and this filter
        /// </summary>
        public void SetParameterOptinalData(IEffectDTO effect, object optionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            IEffectDTO updatedEffect = SetParameterOptionalDataBase(effect, optionalData);
            if (updatedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerID, filterID, updatedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Sets filter's parameters optional data value on one layer and this filter
        /// </summary>
        public void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            IEffectDTO updatedEffect = PreviewSetOptionalDataBase(effect, newOptionalData);
            if (updatedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerID, filterID, updatedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Resets all filter to disabled on layer
        /// </summary>
        /// <param name="layerID">layer's id</param>
        public virtual void ResetAllFilters(uint layerID)
        {
            ILayer layer = GetLayer(layerID);
            BeginUpdate();
            ResetAllFiltersBase(layerID);
            // The lens correction is reset along with the filters in the same batch. Afterwards
            // brushes are reinitialised for dodge and burn and sun light rays filters, because
            // their state was reset.
            ResetLensCorrection(layerID);
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(layer);
            GetFiltersListDodgeBurnBase(layer).ForEach(UpdateBrushState);
            GetFiltersListSunLightRaysBase(layer).ForEach(UpdateBrushState);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// Resets filter from layer
        /// </summary>
        /// <param name="layerID">layer's id</param>
        /// <param name="filterID">filter's id</param>
        public void ResetFilter(uint layerID, uint filterID)
        {
            ILayer layer = GetLayer(layerID);
            if (layer == null)
            {
                return;
            }

            IFilterDTO filter = GetFilter(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            BeginUpdate();
            ResetFilterBase(layerID, filterID);
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(layer);

            // The filter object fetched before the reset is the one passed to the brush and UI
            // events.
            UpdateBrushState(filter);
            _uiController.RaiseFilterUpdated(layerID, filter);
        }

        /// <summary>
        /// Move filter effect in filter group
        /// </summary>
        /// <param name="filterID">filter to move</param>
        /// <param name="moveOverFilterID">filter to over move the filter</param>
        public void MoveFilter(uint filterID, uint moveOverFilterID)
        {
            MoveFilter(CurrentLayer.ID, filterID, moveOverFilterID);
        }

        /// <summary>
        /// Move filter effect in filter group
        /// </summary>
        /// <param name="layerID">layer of the filter</param>
        /// <param name="filterID">filter to move</param>
        /// <param name="moveOverFilterID">filter to over move the filter</param>
        public void MoveFilter(uint layerID, uint filterID, uint moveOverFilterID)
        {
            ILayer layer = GetLayer(layerID);
            if (layer == null)
            {
                return;
            }

            MoveFilterBase(layerID, filterID, moveOverFilterID);
            _uiController.RaiseFilterMoved(layerID, filterID, moveOverFilterID);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
            SetIsPresetChangedAfterChangedFilters(GetLayer(layerID));
            SetIsWorkspaceChangedAfterChangedFilters(GetLayer(layerID));
        }

        /// <summary>
        /// Force to make render after all operations invoked on managers
        /// </summary>
        /// <param name="isWait">Is wait on ending rendering with processing manager</param>
        public void ForceRenderCurrentState(bool isWait = true)
        {
            // With isWait set, the batch ends by waiting for the render. Otherwise an empty
            // operation is queued first, so the batch has something to render from the original.
            BeginUpdate();
            if (isWait)
            {
                EndUpdateWaitRender();
                return;
            }
            AddEmptyOperationBase();
            EndUpdateRenderOriginal();
        }

        /// <summary>
        /// Retrieves layers and their filterGroups after clone
        /// </summary>
        public List<ILayer> CloneLayers()
        {
            return CloneLayersBase();
        }

        /// <summary>
        /// Set's mask for layer or filter
        /// </summary>
        /// <param name="layout">layer or filter to set mask for</param>
        /// <param name="mask">mask data</param>
        /// <param name="isUpdateMaskPreview">if true will update mask preview on UI</param>
        public void SetMask(ILayout layout, List<byte> mask, bool isUpdateMaskPreview)
        {
            SetMaskBase(layout, mask);

            // Only the preview is refreshed, and the refresh runs asynchronously through
            // LayerMaskUpdate.
            if (isUpdateMaskPreview)
                LayerMaskUpdate(layout.ID, true);
        }

        public void UpdatePreviewAndMasksAfterFlipRotate(FlipRotateInfoDiff diff)
        {
            foreach (ILayer layer in Layers)
            {
                // Only concrete Layer instances are transformed; other ILayer types are skipped.
                // Masks and previews get the difference between orientations (diff), not the
                // absolute orientation, so calling this twice applies the change twice.
                Layer l = layer as Layer;
                if (l != null)
                {
                    if (l?.ImageMask != null)
                    {
                        l.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(l.ImageMask, diff);
                        _uiController.RaiseLayerMaskChanged(l.ID, l.ImageMask);
                    }

                    l.FlipRotateImagePreview(diff);
                    _uiController.RaiseLayerPreviewImageChanged(l.ID);

                    foreach (IFilterDTO filterDto in l.FiltersGroup.Filters)
                    {
                        // Only FilterDTO filters that have a mask are transformed. The UI gets one
                        // FilterMaskChanged event for each.
                        FilterDTO filter = filterDto as FilterDTO;
                        if (filter?.ImageMask != null)
                        {
                            filter.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(filter.ImageMask, diff);
                            _uiController.RaiseFilterMaskChanged(filter.ID, filter.ImageMask);
                        }
                    }
                }
            }
        }

        public CyraTo.TemperatureTintData GetTemperatureTint(Point pixelPosition)
        {
            return GetTemperatureTintBase(pixelPosition);
        }

        public CyraTo.TemperatureTintData GetTemperatureTint(CyraTo.PixelRGBFloat pixel)
        {
            return GetTemperatureTintBase(pixel);
        }

        protected IFiltersGroupDTO CreateFilterGroup(ILayer layer)
        {
            if (layer == null)
                return null;

            // New filter groups always use the first workspace in the stored list. An empty list
            // throws here.
            WorkspaceInfo workspace = AppStorages.WorkspacesList.Workspaces[0];
            return CreateFilterGroupBase(layer, workspace);
        }

        /// <summary>
        /// Sets IsPresetChanged on Layer and notifies the UI that filters in the layer changed.
        /// </summary>
        internal void SetIsPresetChangedAfterChangedFilters(ILayer layer)
        {
            // The flag is set and the event raised only on the first change. Later changes raise
            // nothing until something clears IsPresetChanged.
            if (layer.IsPresetChanged)
                return;

            SetIsPresetChanged(layer);
            _uiController.RaiseFiltersInLayerChanged(layer);
        }

        /// <summary>
        /// Sets IsWorkspaceChanged on Layer and notifies the UI that filters in the layer changed.
        /// </summary>
        internal void SetIsWorkspaceChangedAfterChangedFilters(ILayer layer)
        {
            // As above, FiltersInLayerChanged is raised only when IsWorkspaceChanged goes from
            // unset to set.
            if (layer.IsWorkspaceChanged)
                return;

            SetIsWorkspaceChanged(layer);
            _uiController.RaiseFiltersInLayerChanged(layer);
        }

        internal void UpdateBrushState(IFilterDTO filter)
        {
            // Only dodge and burn and sun light rays filters keep brush state that needs a reinit.
            if (filter.FilterType == Filters.Dodge_Burn || filter.FilterType == Filters.Sun_Light_Rays)
            {
                _uiController.RaiseReinitBrush(filter.ID);
            }
        }

        public void SetShowColdPixels(bool show)
        {
            _doShowColdPixels = show;
            SetShowColdPixelsBase(show);
        }

        public void SetShowHotPixels(bool show)
        {
            _doShowHotPixels = show;
            SetShowHotPixelsBase(show);
        }

        public void StartDocumentLoad()
        {
            _uiController.StartDocumentLoad();
        }

        public void StopDocumentLoad()
        {
            _uiController.StopDocumentLoad();
        }

        /// <summary>
        /// Merge visible layers into one MiplImage.
        /// </summary>
        /// <returns>MiplImage</returns>
        public CyraTo.MiplImage GetMergeLayersResult()
        {
            return GetMergedImageBase();
        }

        /// <summary>
        /// Generate a stamp layer as a result of flatten all visible layers on the new layer
        /// </summary>
        /// <returns>MiplImage</returns>
        public CyraTo.MiplImage GetStampLayersResult()
        {
            // This builds the same merged image as GetMergeLayersResult. The caller decides
            // whether it becomes a stamp layer.
            return GetMergedImageBase();
        }

        /// <summary>
        /// Set the advanced options for the image
        /// </summary>
        /// <param name="imageMappingMode">selected mode to apply</param>
        public virtual void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false)
        {
            SetImageMappingModeBase(layerId, imageMappingMode, ignoreRotation);
            _uiController.UpdatePresetsPreview();
            _uiController.ImageMappingModeChanged(imageMappingMode);
        }

        /// <summary>
        /// A combined method to apply the fill image option without rotation.
        /// </summary>
        /// <param name="layerId">the layerid possesing the filter to apply the option to.</param>
        public void ApplyFillImageModeTolayer(uint layerId)
        {
            SetImageMappingMode(layerId, ImageMappingModes.FillImage, true);
        }

        /// <summary>
        /// Sets current layer as current layout for the modules that need it
        /// </summary>
        public void SetCurrentModeLayout()
        {
            // In any module not listed here, the current layout is left unchanged.
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.SOLO:
                case NavigationToViewEnum.MERGE:
                case NavigationToViewEnum.SPLIT:
                case NavigationToViewEnum.COMPARE:
                case NavigationToViewEnum.EXPORT:
                    SetCurrentLayout(this.CurrentLayer.ID);
                    break;
            }
        }

        public void SetDefringe(uint layerId, double newValue)
        {
            // The develop parameter name is passed as a string key. It must match the name the
            // base class expects.
            SetDevelopParameterValueBase(layerId, "DefringeOn", newValue);
            _uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.Defringe);
        }

        public void SetChromaticAberration(uint layerId, double newValue)
        {
            SetDevelopParameterValueBase(layerId, "ChromaticAberrationOn", newValue);
            _uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.ChromaticAberration);
        }

        public void SetAutoLensCorrection(uint layerId, double newValue)
        {
            SetDevelopParameterValueBase(layerId, "AutoLensCorrectionOn", newValue);
            _uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.LensCorrection);
        }

        /// <summary>
        /// returns dictionary containing filter parameters data 
        /// converted to proper type based on ILayer from LayerId type
        /// </summary>
        /// <param name="layerId">id of layer to base optional data type on</param>
        /// <param name="filterType">type of the filter to retrieve optional data</param>
        /// <returns>Dictionary<string, object></returns>
        public Dictionary<string, object> GetFilterExpandedData(uint layerId, Filters filterType)
        {
            ILayer layer = GetLayer(layerId);

            if (layer == null)
            {
                return null;
            }

            Dictionary<string, object> normalData = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Normal) as Dictionary<string, object>;
            Dictionary<string, object> rawData = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Raw) as Dictionary<string, object>;
            Dictionary<string, object> imgData = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Img) as Dictionary<string, object>;

            // Vectorial layers always use normal data. Non-raw layers prefer image data, and raw
            // layers prefer raw data, then image data. Each falls back to normal data when the
            // more specific entry is missing or is not a Dictionary<string, object>.
            if (layer.LayerType == LayerTypeEnum.Vectorial)
            {
                return normalData;
            }
            else if (!layer.IsRaw)
            {
                return imgData ?? normalData;
            }
            else
            {
                return rawData ?? imgData ?? normalData;
            }
        }

        public void CopyProcessorFromZoom()
        {
            CopyProcessorFromZoomBase();
        }
    }
}
