/*
 * Brings the live document back to a recorded history step by comparing each part of the step with
 * the current state and applying only what differs: layers, their position, values and masks,
 * filters, sub-filters and effects, crop, and flip/rotate orientation. SetManagers must run before
 * any step change, because it supplies the layers manager, the history resources and the document.
 * ToStep first removes layers absent from the step, then adjusts orientation, crop and layers
 * inside a BeginUpdate/EndUpdate pair, then copies the history State values onto the live objects.
 * Mask previews are rebuilt only after EndUpdate. Three fields carry information from the
 * comparison phase to that final phase: the list of IDs whose mask was replaced, the flip/rotate
 * flag and the crop flag.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using CyraTo;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common.Core.Controllers;
using Common.Core.Storages;
using Common.Infrastructure.Enums;

namespace Common.Core.Managers
{
    public class HistoryManager
    {
        /// <summary>
        /// Stays null until SetManagers runs, as do the document and the history resources.
        /// </summary>
        private UIController _uiController;
        private ILayersManager _layersManager;
        private IImageDocument _document;
        
        /// <summary>
        /// Source of the stored mask bytes, looked up by mask state, and of image layer resources,
        /// looked up by layer ID.
        /// </summary>
        private HistoryResources _historyResources;

        /// <summary>
        /// IDs of layers and filters whose mask was replaced during the current step change. It is
        /// filled by SetLayerMask and SetFilterMask and replayed by UpdateMaskPreview once all
        /// layers have been updated.
        /// </summary>
        private List<uint> _updateMaskPreviewLayoutList = new List<uint>();

        /// <summary>
        /// Set by CheckFlipRotateInfo on every step change. When true, every mask in the document
        /// is regenerated, not just the ones that were replaced.
        /// </summary>
        private bool _isUpdateMasksAndPreviews;
        /// <summary>
        /// Set by CheckCropSettings on every step change, and read after EndUpdate to decide
        /// whether the current state is rendered again.
        /// </summary>
        private bool _renderOriginal;
        
        public HistoryManager(UIController uiController)
        {
            _uiController = uiController;
        }

        /// <summary>
        /// The layers manager comes from the same document, so both references always point at one
        /// document.
        /// </summary>
        public void SetManagers(IImageDocument document, HistoryResources historyResources)
        {
            _layersManager = document.LayersManager;
            _historyResources = historyResources;
            _document = document;
        }

        /// <summary>
        /// Only forwards the step list, then the current ID, to the UI. Layers are not touched
        /// here.
        /// </summary>
        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list, uint currentStepID)
        {
            _uiController.HistoryStepsChanged(list);
            _uiController.HistoryCurrentStepChanged(currentStepID);
        }

        internal void HistoryCurrentStepChanged(HistoryStepModel historyStep)
        {
            ToStep(historyStep);
            // HistoryCurrentStepChanged method can be called not only from UI, but from Common.Core#History too
            // In this method layer list changes, so curent step must be changed too
            _uiController.HistoryCurrentStepChanged(historyStep.ID);
            _uiController.HistoryUserChangedStep();
        }

        /// <summary>
        /// The order is significant. Layers absent from the step are deleted first, so the live
        /// list holds only step layers and position indices line up with history positions.
        /// Structural changes run before SetActualState, which throws if a step layer is still
        /// missing. Mask previews are rebuilt last, outside the update bracket.
        /// </summary>
        private void ToStep(HistoryStepModel historyStep)
        {
            // Cleared so that IDs queued during a previous step change are not updated again.
            _updateMaskPreviewLayoutList.Clear();
            // Paired with EndUpdate further down. Every layer change of the step happens between
            // the two calls.
            _layersManager.BeginUpdate();
            _uiController.StartHistoryStepChange();
            DeleteWasteLayers(historyStep);
            CheckFlipRotateInfo(historyStep);
            CheckCropSettings(historyStep);
            CheckLayersState(historyStep);
            //Сохраняем актуальное состояние в случае,
            //если пользователь перейдет по истории и скроет редактор, то состояние с эффектами будет иметь неактуальное состояние
            SetActualState(historyStep);
            _uiController.StopHistoryStepChange();
            _layersManager.SetCurrentLayer(historyStep.CurrentLayerId);
            _layersManager.EndUpdate();
            // Runs after EndUpdate and depends on the ID list that the mask setters filled during
            // CheckLayersState.
            CopyProcessorsIfMaskChanged();
                        
            // The flag is true only when CheckCropSettings actually changed or removed the crop in
            // this call.
            if (_renderOriginal)
            {
                UpdateOrigialIfCropChanged();
            }
            UpdateMaskPreview();
        }

        private void CopyProcessorsIfMaskChanged()
        {
            // Copies processors only when at least one layer or filter mask was replaced in this
            // step change.
            if (_updateMaskPreviewLayoutList.Count > 0)
            {
                _layersManager.CopyProcessorFromZoom();
            }
        }

        private void UpdateOrigialIfCropChanged()
        {
            _layersManager.ForceRenderCurrentState(false);
        }

        private void UpdateMaskPreview()
        {
            // The full flip/rotate regeneration runs first. An ID that is also in the list is
            // therefore updated twice.
            UpdatePreviewAndMasksAfterFlipRotate();
            //Перегенерация превью должна быть после изменения нескольких слоев в истории, поэтому она вынесена в конец метода
            _updateMaskPreviewLayoutList.ForEach(layout => _layersManager.LayerMaskUpdate(layout, true));
        }

        /// <summary>
        /// Walks every live layer after an orientation change. A layer's mask is updated by the
        /// layer ID, and each top-level filter mask by the filter ID. Sub-filters inside
        /// FiltersGroup.Filters are not visited.
        /// </summary>
        private void UpdatePreviewAndMasksAfterFlipRotate()
        {
            if (!_isUpdateMasksAndPreviews) return;


            foreach (ILayer curLayer in _layersManager.Layers)
            {
                // Objects that are not concrete Layer instances are skipped, because the code
                // below casts to Layer.
                if ((curLayer as Layer) == null) continue;

                if (((Layer) curLayer)?.Mask != null)
                {
                    _layersManager.LayerMaskUpdate(curLayer.ID, true);
                }

                foreach (IFilterDTO filter in ((Layer) curLayer).FiltersGroup.Filters)
                {
                    if ((filter as FilterDTO)?.Mask != null)
                    {
                        _layersManager.LayerMaskUpdate( filter.ID, true);
                    }
                }
            }
        }

        /// <summary>
        /// Iterates a ToList copy, so removing layers does not change the sequence being walked.
        /// Example: live layers [1,2,3] and step layers [1,3] means layer 2 is removed.
        /// </summary>
        private void DeleteWasteLayers(HistoryStepModel historyStep)
        {
            _layersManager.Layers.ToList().ForEach(x =>
            {
                if (historyStep.Layers.FirstOrDefault(y => y.ID == x.ID) == null) DeleteLayer(x);
            });
        }

        /// <summary>
        /// Four cases. If both crops are null, nothing happens and the flag stays false. If the
        /// step has no crop but the document does, the crop is removed with CropImage(null) and the
        /// flag is set. If the step crop differs from the document crop, it is applied and the flag
        /// is set. If the two are equal, only the flag is reset.
        /// </summary>
        private void CheckCropSettings(HistoryStepModel historyStep)
        {
            _renderOriginal = false;
            if (historyStep.CropAdjustment == null)
            {
                if (_document.ImageStorage.CropAdjustment == null) return;

                _renderOriginal = true;
                _document.CropManager.CropImage(null);
            }
            else if (!historyStep.CropAdjustment.Equals(_document.ImageStorage.CropAdjustment))
            {
                _renderOriginal = true;
                _document.CropManager.CropImage(historyStep.CropAdjustment);
            }
        }

        /// <summary>
        /// Only the State of the two flip/rotate infos is compared. On a difference, the step's
        /// info is stored first and then pushed to the document, brush service, layers manager and
        /// image size, all read back from FlipRotateImageManager. The UI is notified after that.
        /// </summary>
        private void CheckFlipRotateInfo(HistoryStepModel historyStep)
        {
            if (historyStep.FlipRotateInfo.State != _document.FlipRotateImageManager.FlipRotateInfo.State)
            {
                _document.FlipRotateImageManager.SetFlipRotateInfo(historyStep.FlipRotateInfo);
                _document.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
                _document.BrushService.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
                _document.LayersManager.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo, false);
                _document.ImageStorage.UpdateImageSize(_document.FlipRotateImageManager.FlipRotateInfo);
                _document.FlipRotateImageManager.RaiseUIUpdate();
                _isUpdateMasksAndPreviews = true;
            }
            else
            {
                _isUpdateMasksAndPreviews = false;
            }
        }

        private void CheckLayersState(HistoryStepModel historyStep)
        {
            // The first step layer has no predecessor, so a missing first layer is added after ID
            // 0.
            uint previousLayerId = 0;
            // Walks the step layers in order. Example: step [5,7,9] with layer 7 missing calls
            // AddLayer(7, previous 5), then looks the layer up again, then checks it at position
            // 1.
            for (int i = 0; i < historyStep.Layers.Count; i++)
            {
                ILayer currentLayer =
                    _layersManager.Layers.FirstOrDefault(y => y.ID == historyStep.Layers[i].ID);

                //Если слоя нет - добавляем его
                if (currentLayer == null)
                {
                    AddLayer(historyStep.Layers[i], previousLayerId);
                    // AddLayer returns nothing, so the new layer has to be fetched from the live
                    // list by its ID.
                    currentLayer =
                    _layersManager.Layers.FirstOrDefault(y => y.ID == historyStep.Layers[i].ID);
                }

                CheckLayerState(historyStep.Layers[i], currentLayer , previousLayerId, i);
                // Becomes the anchor for the next missing layer, so added layers keep the step's
                // order.
                previousLayerId = historyStep.Layers[i].ID;
            }
        }

        /// <summary>
        /// Equal layer State means the whole layer is skipped, including its position, filters,
        /// values and mask.
        /// </summary>
        private void CheckLayerState(ILayer historyLayer, ILayer currentLayer, uint previousLayerID, int layerHistoryPos)
        {
            if(currentLayer.State.Equals(historyLayer.State)) return;

            CheckLayerPos(currentLayer, layerHistoryPos);
            CheckFiltersGroupState(historyLayer.ID, historyLayer.FiltersGroup, currentLayer.FiltersGroup);
            CheckLayerValues(historyLayer, currentLayer);
            CheckLayerMask(historyLayer, currentLayer);
        }

        /// <summary>
        /// Builds a fresh list on each call, because earlier moves change the indices. On a
        /// mismatch, the ID of the layer currently at the history index is passed as the move
        /// target. Example: live [A,B,C], where C belongs at index 0, calls MoveLayer(C, A).
        /// </summary>
        private void CheckLayerPos(ILayer currentLayer, int layerHistoryPos)
        {
            List<ILayer> currenLayerList = _layersManager.Layers.ToList();
            if (currenLayerList.IndexOf(currentLayer) != layerHistoryPos)
            {
                _layersManager.MoveLayer(currentLayer.ID, currenLayerList[layerHistoryPos].ID);
            }
        }

        /// <summary>
        /// Each property is compared and written only when it differs.
        /// </summary>
        private void CheckLayerValues(ILayer historyLayer, ILayer currentLayer)
        {
            // This flag is only ever set here, never cleared.
            if (historyLayer.IsOriginalTextureModyfied)
            {
                _layersManager.SetLayerOriginalTextureModyfied(currentLayer.ID);
            }

            if (currentLayer.FiltersAmount != historyLayer.FiltersAmount)
            {
                _layersManager.SetFiltersAmount(currentLayer.ID, historyLayer.FiltersAmount);
            }

            if (currentLayer.Opacity != historyLayer.Opacity)
            {
                _layersManager.SetLayerOpacity(currentLayer.ID, historyLayer.Opacity);
            }

            if (historyLayer.IsPresetChanged != currentLayer.IsPresetChanged)
            {
                SetLayerIsPresetChange(currentLayer, historyLayer.IsPresetChanged);
            }

            if (historyLayer.IsWorkspaceChanged != currentLayer.IsWorkspaceChanged)
            {
                SetLayerIsWorkspaceChanged(currentLayer, historyLayer.IsWorkspaceChanged);
            }

            if (historyLayer.WorkspaceIdentifier != currentLayer.WorkspaceIdentifier)
            {
                SetLayerWorkspaceIdentifier(currentLayer, historyLayer.WorkspaceIdentifier);
            }

            if (historyLayer.BlendMode != currentLayer.BlendMode)
            {
                _layersManager.SetLayerBlendMode(currentLayer.ID, historyLayer.BlendMode);
            }

            if (historyLayer.ImageMappingMode != currentLayer.ImageMappingMode)
            {
                _layersManager.SetImageMappingMode(currentLayer.ID, historyLayer.ImageMappingMode, false);
            }

            if (historyLayer.Name != currentLayer.Name)
            {
                _layersManager.SetLayerName(currentLayer.ID, historyLayer.Name);
            }

            // Compares System.Windows.Media.Matrix values, so two matrices with equal elements
            // count as equal.
            if (historyLayer.TransformMatrix != currentLayer.TransformMatrix)
            {
                _layersManager.SetTransformMatrix(currentLayer.ID, historyLayer.TransformMatrix, false, false);

                // После Rotate и Flip меняется значение ImageMappingMode на JoinAll.
                // Этот блок нужен для того чтобы не калечить трансформированные слои
                if (!historyLayer.IsBaseLayer && historyLayer.TransformMatrix == Matrix.Identity)
                    _layersManager.SetImageMappingMode(currentLayer.ID, historyLayer.ImageMappingMode, false);
            }
        }

        /// <summary>
        /// Equal MaskState ends the method. A null history mask still replaces an existing live
        /// mask, which removes it. Nothing happens only when both sides are null. Any replacement
        /// queues the layer ID for preview regeneration.
        /// </summary>
        private void CheckLayerMask(ILayer historyLayer, ILayer currentLayer)
        {
            if (currentLayer.MaskState.Equals(historyLayer.MaskState))
                return;

            List<byte> compressedMask = _historyResources.GetMask(historyLayer.MaskState);
            if (compressedMask == null && currentLayer.Mask == null)
                return;

            currentLayer.Mask = compressedMask;
            SetLayerMask(currentLayer, compressedMask);
        }

        private void CheckFiltersGroupState(uint layerID, IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup)
        {
            // The filter list is handled first, then the group Uuid.
            CheckFiltersListState(layerID, 
                historyFiltersGroup.Filters.ToList(),
                currentFiltersGroup.Filters.ToList());
            CheckFiltersGroupValues(historyFiltersGroup, currentFiltersGroup);
        }

        /// <summary>
        /// Deletion runs before the walk. The loop looks IDs up in the snapshot taken before
        /// deletion, which is harmless because deleted filters are never in the history list.
        /// Missing filters are added, and each one is checked with its history index, so its
        /// position is corrected.
        /// </summary>
        private void CheckFiltersListState(uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters)
        {
            if (historyFilters == null && currentFilters == null) return;

            DeleteWasteFilters(layerID, historyFilters, currentFilters);
            if (historyFilters == null) return;

            for (int i = 0; i < historyFilters.Count; i++)
            {
                IFilterDTO filter = currentFilters.FirstOrDefault(y => y.ID == historyFilters[i].ID);
                if (filter == null) filter = AddFilter(layerID, historyFilters[i]);
                CheckFilterState(layerID, historyFilters[i], filter, false, filterHistoryPos: i);
            }
        }

        private void CheckFiltersGroupValues(IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup)
        {
            // Uuid is the only group-level value restored.
            if (historyFiltersGroup.Uuid != currentFiltersGroup.Uuid) SetFiltersGroupUuid(currentFiltersGroup, historyFiltersGroup.Uuid);
        }

        /// <summary>
        /// Every current filter whose ID is absent from the history list is removed. If the history
        /// list is null, all current filters are removed.
        /// </summary>
        private void DeleteWasteFilters(uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters)
        {
            if (currentFilters == null) return;

            currentFilters.ForEach(x =>
            {
                IFilterDTO filter = null;
                if (historyFilters != null)
                {
                    filter = historyFilters.FirstOrDefault(y => y.ID == x.ID);
                }
                if (filter == null) DeleteFilter(layerID, x);
            });
        }

        private void CheckFilterPos(uint layerID, IFilterDTO currentFilter, int filterHistoryPos)
        {
            // Reads the live filter list of the layer, so filterHistoryPos must be a valid index
            // into it. The filter already at that index is used as the move target.
            IList<IFilterDTO> currentFiltersList = _layersManager.Layers.FirstOrDefault(y => y.ID == layerID)
                .FiltersGroup.Filters;

            int index = currentFiltersList.IndexOf(currentFilter);
            uint historyFilterID = currentFiltersList[filterHistoryPos].ID;

            if (index != filterHistoryPos)
            {
                _layersManager.MoveFilter(layerID, currentFilter.ID, historyFilterID);
            }
        }

        /// <summary>
        /// Проверка на изменения в стейте фильтра
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="historyFilter">Фильтр, который в истории(состояние, которое потребуется восстановить)</param>
        /// <param name="currentFilter">Текущий фильтр</param>
        /// <param name="filterHistoryPos">Позиция фильтра в истории, чтобы определить, куда потребуется переместить текущий фильтр.
        /// Если значение равно null, то параметр перемещения фильтра не будет проверяться 
        /// (это можно сделать например для субфильтра, так как его позиция в листе субфильтров не  имеет значения)</param>
        private void CheckFilterState(uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter, bool isSubFilter, int? filterHistoryPos = null)
        {
            // Equal filter State means the filter is skipped entirely. A null filterHistoryPos
            // skips the position check; sub-filters are checked that way.
            if (currentFilter.State.Equals(historyFilter.State)) return;

            if (filterHistoryPos != null) 
                CheckFilterPos(layerID, currentFilter, (int) filterHistoryPos);

            CheckSubFilters(layerID, historyFilter.SubFilters, currentFilter.SubFilters);

            // Each history effect is paired with the live effect that has the same ParamName and
            // EffectName. Having no match throws inside CheckEffectState.
            historyFilter.Effects.ToList().ForEach(x =>
                CheckEffectState(layerID, historyFilter.ID, x, currentFilter.Effects.FirstOrDefault(y => y.ParamName == x.ParamName && y.EffectName == x.EffectName)));

            CheckFilterMask(historyFilter, currentFilter);

            CheckFilterValues(layerID, historyFilter, currentFilter);
        }

        /// <summary>
        /// Only sub-filters present in both lists are checked. Sub-filters are never added, removed
        /// or moved here.
        /// </summary>
        private void CheckSubFilters(uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters)
        {
            if (currentFilters == null || historyFilters == null) return;

            for (int i = 0; i < currentFilters.Count; i++)
            {
                IFilterDTO historyFilter = historyFilters.FirstOrDefault(y => y.ID == currentFilters[i].ID);
                if (historyFilter != null) CheckFilterState(layerID, historyFilter, currentFilters[i], true);
            }
        }

        private void CheckFilterValues(uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter)
        {
            // Opacity, enabled state, blend mode and hidden flag are each written only when they
            // differ.
            if (currentFilter.Opacity != historyFilter.Opacity)
            {
                _layersManager.SetFilterOpacity(layerID, currentFilter.ID, historyFilter.Opacity);
            }

            if (currentFilter.LayerEnabled != historyFilter.LayerEnabled)
            {
                // Any LayerEnabled value other than Enabled disables the filter.
                if (historyFilter.LayerEnabled == LayerEnabledEnum.Enabled)
                {
                    _layersManager.SetFilterEnabled(layerID, currentFilter.ID, true);
                }
                else
                {
                    _layersManager.SetFilterEnabled(layerID, currentFilter.ID, false);
                }
            }

            if (historyFilter.BlendMode != currentFilter.BlendMode)
            {
                _layersManager.SetFilterBlendMode(layerID, currentFilter.ID, historyFilter.BlendMode);
            }

            if (historyFilter.IsHidden != currentFilter.IsHidden)
            {
                ((FilterDTO)currentFilter).SetIsHiddenFilter(historyFilter.IsHidden);
            }
        }

        /// <summary>
        /// Follows the same rules as CheckLayerMask, but queues the filter ID.
        /// </summary>
        private void CheckFilterMask(IFilterDTO historyFilter, IFilterDTO currentFilter)
        {
            if (currentFilter.MaskState.Equals(historyFilter.MaskState))
                return;

            List<byte> compressedMask = _historyResources.GetMask(historyFilter.MaskState);
            if (compressedMask == null && currentFilter.Mask == null)
                return;

            currentFilter.Mask = compressedMask;
            SetFilterMask(currentFilter, compressedMask);
        }

        /// <summary>
        /// A missing effect on either side is treated as corrupt history and throws. Value is
        /// always written when State differs. The optional data and its info are copied only when
        /// the type is not Default.
        /// </summary>
        private void CheckEffectState(uint layerID, uint filterID, IEffectDTO historyEffectDTO, IEffectDTO currentEffectDTO)
        {
            if (historyEffectDTO == null || currentEffectDTO == null)
                throw new System.Exception("Error in history: Check Effect State");

            if (currentEffectDTO.State.Equals(historyEffectDTO.State))
                return;

            _layersManager.SetEffectParameter(currentEffectDTO, historyEffectDTO.Value);

            if (historyEffectDTO.OptionalDataType != OptionalDataTypes.Default)
            {
                _layersManager.SetParameterOptinalData(currentEffectDTO, historyEffectDTO.OptionalData);
                _layersManager.SetParameterOptinalDataInfo(currentEffectDTO, historyEffectDTO.OptionalDataInfo);
            }
        }

        private void AddLayer(ILayer historyLayer, uint previousLayerID)
        {
            // Image layers are rebuilt from the resource stored under the layer ID and keep their
            // original ID. Adjustment layers are recreated with their history ID. Any other layer
            // type is not added.
            switch (historyLayer.LayerType)
            {
                case LayerTypeEnum.Image:
                {
                    MiplImage compressedMask = (MiplImage) _historyResources.GetResources(historyLayer.ID);
                    _layersManager.AddImageLayerAfterLayer(new AddImageLayerParameters(compressedMask,
                        historyLayer.Name, historyLayer.CacheNameImageFile, previousLayerID, historyLayer.ID));
                }
                    break;
                case LayerTypeEnum.Adjustment:
                    _layersManager.AddAdjustmentLayerAfterLayer(previousLayerID, historyLayer.ID);
                    break;
            }
        }

        /// <summary>
        /// The filter ID is queued so that its preview is regenerated after EndUpdate.
        /// </summary>
        private void SetFilterMask(IFilterDTO currentFilter, List<byte> compressedMask)
        {
            _layersManager.SetMask(currentFilter, compressedMask, false);
            _updateMaskPreviewLayoutList.Add(currentFilter.ID);
        }

        /// <summary>
        /// The layer ID is queued the same way as filter IDs.
        /// </summary>
        private void SetLayerMask(ILayer currentLayer, List<byte> compressedMask)
        {
            _layersManager.SetMask(currentLayer, compressedMask, false);
            _updateMaskPreviewLayoutList.Add(currentLayer.ID);
        }

        private void DeleteLayer(ILayer currentLayer)
        {
            _layersManager.RemoveLayer(currentLayer.ID);
        }

        /// <summary>
        /// Adds the filter, then fetches it from the live layer by its history ID. Null is returned
        /// if it cannot be found there.
        /// </summary>
        private IFilterDTO AddFilter(uint layerID, IFilterDTO historyFilter)
        {
            _layersManager.AddFilter(layerID, FilterNamesCollection.ToFiltersName(historyFilter.FilterType), historyFilter);
            return _layersManager.Layers.FirstOrDefault(y => y.ID == layerID).FiltersGroup.Filters
                .FirstOrDefault(y => y.ID == historyFilter.ID);
        }

        private void DeleteFilter(uint layerID, IFilterDTO filter)
        {
            _layersManager.RemoveFilter(layerID, filter.ID);
        }

        /// <summary>
        /// The following setters write through the concrete Layer and FiltersGroupDTO types,
        /// because the interfaces do not expose these setters.
        /// </summary>
        private void SetLayerIsPresetChange(ILayer layer, bool isPresetChanged)
        {
            ((Layer)layer).IsPresetChanged = isPresetChanged;
        }

        private void SetLayerIsWorkspaceChanged(ILayer layer, bool isWorkspaceChanged)
        {
            ((Layer)layer).IsWorkspaceChanged = isWorkspaceChanged;
        }

        private void SetLayerWorkspaceIdentifier(ILayer layer, string workspaceIdentifier)
        {
            ((Layer)layer).SetWorkspaceId(workspaceIdentifier);
        }

        private void SetFiltersGroupUuid(IFiltersGroupDTO filtersGroup, string uuid)
        {
            ((FiltersGroupDTO)filtersGroup).Uuid = uuid;
        }

        /// <summary>
        /// Метод - синхронизатор с историей, тем самым изменения в слоях применятся актуальные
        /// На пример историческе изменение прозрачности хранится в параметре IFilterDTO.Opacity, но в историческом слое еще не проставлено актуальное состояние слоя IFilterDTO.State, которое влияет на изменение этого слоя
        /// </summary>
        /// <param name="historyStep"></param>
        private void SetActualState(HistoryStepModel historyStep)
        {
            // Runs after all structural changes. It writes the history State and MaskState values
            // onto the live layers, filters and effects, so that later equality checks start from
            // the step's values. A step layer missing from the live list throws.
            IReadOnlyCollection<ILayer> layers = _layersManager.Layers;

            historyStep.Layers.ForEach(x =>
            {
                ILayer layerInLayersManager =
                    layers.FirstOrDefault(y => y.ID == x.ID);
                if (layerInLayersManager == null) throw new System.Exception("Error in history: Layer");
                // Filters are synced only for layers whose State differs. The layer's MaskState is
                // checked only inside this branch.
                if (!layerInLayersManager.State.Equals(x.State))
                {
                    ((Layer) layerInLayersManager).SetStateFromHistory(x.State);
                    if (!layerInLayersManager.MaskState.Equals(x.MaskState))
                    {
                        ((Layer) layerInLayersManager).SetMaskStateFromHistory(x.MaskState);
                    }
                    SetActualFiltersGroupState(x.FiltersGroup, layerInLayersManager.FiltersGroup);
                }
            });
        }

        private void SetActualFiltersGroupState(IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup)
        {
            SetActualFiltersListState(historyFiltersGroup.Filters.ToList(),
                currentFiltersGroup.Filters.ToList());
        }

        /// <summary>
        /// Returns when either list is null. A history filter with no live counterpart throws. The
        /// recursion into sub-filters runs even when the parent's State already matches.
        /// </summary>
        private void SetActualFiltersListState(List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters)
        {
            if (historyFilters == null || currentFilters == null) return;

            historyFilters.ForEach(x =>
            {
                IFilterDTO filter = currentFilters.FirstOrDefault(y => y.ID == x.ID);
                if (filter == null) throw new System.Exception("Error in history: filter");

                if (!filter.State.Equals(x.State))
                {
                    ((FilterDTO) filter).SetStateFromHistory(x.State);
                    SetActualEffectsState(x.Effects, filter.Effects);
                    if (!filter.MaskState.Equals(x.MaskState))
                    {
                        ((FilterDTO) filter).SetMaskStateFromHistory(x.MaskState);
                    }
                }

                SetActualFiltersListState(x.SubFilters, filter.SubFilters);
            });
        }

        /// <summary>
        /// Effects are matched by ParamName and EffectName. A missing match throws, and only
        /// differing States are written.
        /// </summary>
        private void SetActualEffectsState(List<IEffectDTO> historyEffects, List<IEffectDTO> currentEffects)
        {
            historyEffects.ToList().ForEach(x =>
            {
                IEffectDTO effect = currentEffects.FirstOrDefault(y => y.ParamName == x.ParamName && y.EffectName == x.EffectName);
                if (effect == null) throw new System.Exception("Error in history: effect");

                if (!effect.State.Equals(x.State))
                {
                    effect.SetStateFromHistory(x.State);
                }
            });
        }
    }
}
