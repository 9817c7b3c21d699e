/*
 * Keeps the in-memory model of a document's layers, their filter trees and effects, and mirrors
 * each committed change as a ProcessingOperation sent to the processing manager's main,
 * fit-to-screen, low and zoom pipelines. Most mutators first update a Layer or FilterDTO and mark
 * it with ChangeState, then call Enqueue. Enqueue either sends the operation out with a render
 * request or, while BeginUpdate calls are open, holds it in a batch queue that the outermost
 * EndUpdate flushes at once. Preview methods go only to the low or zoom pipeline, and methods that
 * need a result enqueue an operation with a callback and block on a ManualResetEventSlim until it
 * fires. Layer order matters: a layer's index relative to the current layer decides Standart
 * versus ReadOnly, and an adjustment layer at index 1 reads and resets lens correction on the
 * layer at index 0.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Layers;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Core.Managers.Layers
{
    using Filters = Common.Infrastructure.Enums.Filters;
    public class LayersManagerBase
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; while it is above zero, Enqueue and
        /// EnqueueWithoutRender store operations in _batchUpdateQueue instead of sending them to
        /// the pipelines.
        /// </summary>
        private int _countBatchUpdateMode;
        public IProcessingManager ProcessingManager => _processingManager;
        private IProcessingManager _processingManager;
        public IImageStorage ImageStorage => _imageStorage;
        private IImageStorage _imageStorage;
        /// <summary>
        /// Created with a count of 2 in Init, one signal per pipeline; LayerOperationsWaitRender
        /// resets it and waits until the pause operation has run on both the fit-to-screen and zoom
        /// pipelines.
        /// </summary>
        private CountdownEvent _countdownEvent;
        private object _lock = new object();
        /// <summary>
        /// Created fresh by the outermost BeginUpdate and flushed to the main, fit-to-screen, low
        /// and zoom pipelines by the outermost EndUpdate, so everything enqueued between the two
        /// calls is applied with a single render request.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateQueue;
        /// <summary>
        /// Flushed to the low pipeline only, and before the main batch, when the outermost
        /// EndUpdate or EndUpdateRenderOriginal runs.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateLowQueue;
        /// <summary>
        /// Ordered layer list; positions decide where new layers are inserted, which layers are
        /// ReadOnly relative to the current layer, and which image layer an adjustment layer at
        /// index 1 borrows lens correction from.
        /// </summary>
        private List<Layer> _layers;

        public ILayer CurrentLayer => _currentLayer;
        public ILayout CurrentLayout => _currentLayout;
        public IFilterDTO CurrentFilter => _currentFilter;
        public IReadOnlyCollection<ILayer> Layers => _layers;

        /// <summary>
        /// Either the current layer itself or the filter chosen with SelectFilterBase;
        /// SetCurrentLayerBase points it back at the layer.
        /// </summary>
        private ILayout _currentLayout;

        private Layer _currentLayer;
        /// <summary>
        /// Null while a whole layer is selected; set only by SelectFilterBase and cleared whenever
        /// the current layer or layout is set.
        /// </summary>
        private IFilterDTO _currentFilter;
        /// <summary>
        /// Set by AddInitialImageLayer; ResetFiltersOnImageLoadStateChanged and GetCurrentLoadState
        /// read it, so they need that call to have happened first.
        /// </summary>
        protected MiplImage _image;
        /// <summary>
        /// Supplies every layer, filter and effect ID and the layer display numbers; Init clears
        /// its cache, so IDs start over for each manager instance.
        /// </summary>
        private INumberGeneratorService _numberGenerator;
        private CacheManager _cacheManager;
        /// <summary>
        /// Builds the render settings for the low, fit-to-screen and zoom pipelines and decides
        /// whether a zoom render may be requested for the current image state.
        /// </summary>
        private LayersSettingsHelper _layersSettingsHelper;

        /// <summary>
        /// Each dependency is required and a null one throws NullReferenceException. Init runs last
        /// because it calls ClearCache on the number generator, which must already be assigned.
        /// </summary>
        public LayersManagerBase(IProcessingManager processingManager, CacheManager cacheManager, IImageStorage imageStorage, INumberGeneratorService numberGenerator)
        {
            _processingManager = processingManager ?? throw new NullReferenceException();
            _imageStorage = imageStorage ?? throw new NullReferenceException();
            _numberGenerator = numberGenerator ?? throw new NullReferenceException();
            _cacheManager = cacheManager ?? throw new NullReferenceException();

            Init();
        }

        /// <summary>
        /// Queues are created only at depth zero, so nested BeginUpdate calls share one batch. Each
        /// call must be paired with EndUpdate: for Begin, Begin, End, End the batch is sent only at
        /// the second End.
        /// </summary>
        public void BeginUpdate()
        {
            if (_countBatchUpdateMode == 0)
            {
                _batchUpdateQueue = new Queue<ProcessingOperation>();
                _batchUpdateLowQueue = new Queue<ProcessingOperation>();
            }

            _countBatchUpdateMode++;
        }

        /// <summary>
        /// Only the call that brings the depth back to zero sends anything; the low queue goes
        /// first, then the main queue with a fit-to-screen and zoom render. An empty queue is
        /// skipped, so a batch with no operations requests no render.
        /// </summary>
        public void EndUpdate()
        {
            _countBatchUpdateMode--;
            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(_batchUpdateLowQueue);
                }

                if (_batchUpdateQueue.Any())
                {
                    RaiseLayerBatchOperationRequested(_batchUpdateQueue);
                }
            }
        }

        /// <summary>
        /// Forces the depth to zero whatever the nesting, so all open BeginUpdate calls are closed
        /// at once. It sends only the main batch and blocks the caller until both the fit-to-screen
        /// and zoom pipelines have passed the render; the low queue is not sent here.
        /// </summary>
        internal void EndUpdateWaitRender()
        {
            _countBatchUpdateMode = 0;
            RaiseLayerBatchOperationRequestedWaitRender(_batchUpdateQueue);
        }

        /// <summary>
        /// Same depth handling as EndUpdate, but the main batch is rendered with
        /// ProcessingRenderEnum.Full on the fit-to-screen pipeline instead of the
        /// SelectionRemoveFitToScreen mode that EndUpdate uses.
        /// </summary>
        public void EndUpdateRenderOriginal()
        {
            _countBatchUpdateMode--;
            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(_batchUpdateLowQueue);
                }

                if (_batchUpdateQueue.Any())
                {
                    _processingManager.EnqueueOperationsMainFitToScreenLow(_batchUpdateQueue);
                    _processingManager.EnqueueOperationsZoom(_batchUpdateQueue);
                    AddRenderFitToScreenZoom(ProcessingRenderEnum.Full);
                }
            }
        }

        /// <summary>
        /// The pause operation runs only when the zoom pipeline reaches it, so every zoom operation
        /// queued before it has been applied when CopyProcessorAndRender copies the zoom processor
        /// into the other pipelines.
        /// </summary>
        public void CopyProcessorFromZoomBase()
        {
            var op = new PauseOperation(CopyProcessorAndRender);
            _processingManager.EnqueueOperationZoom(op);
        }

        internal ILayer GetLayer(uint layerID)
        {
            // Returns null when no layer has this ID; only layers are searched, not filters.
            return _layers.FirstOrDefault(x => x.ID == layerID);
        }

        internal void SetLayerOriginalTextureModyfiedBase(ILayer layer)
        {
            (layer as Layer).SetLayerOriginalTextureModyfied();
        }

        internal IFilterDTO GetFilter(uint layerID, uint filterID)
        {
            // Finds the filter at any depth of the named layer's filter tree; null when the layer
            // or filter is missing.
            return GetFilterByID(layerID, filterID);
        }

        internal IFilterDTO GetFilter(uint filterID)
        {
            // Searches layers in list order and returns the first filter with this ID at any
            // depth, or null when no layer holds it.
            for (int i = 0; i < _layers.Count; i++)
            {
                Layer layer = _layers[i];
                IFilterDTO filter = GetFilterByID(layer.ID, filterID);
                if (filter != null)
                {
                    return filter;
                }
            }

            return null;
        }

        /// <summary>
        /// An unknown ID falls back to the first layer, and an empty list leaves the selection
        /// unchanged. Selecting a layer also makes it the current layout and clears the current
        /// filter.
        /// </summary>
        internal void SetCurrentLayerBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                layer = _layers.FirstOrDefault();
            }

            if (layer == null)
            {
                return;
            }

            _currentLayer = layer;
            _currentLayout = layer;
            _currentFilter = null;
        }

        /// <summary>
        /// An unknown ID is ignored. When the ID names a different layer, the call becomes a full
        /// layer change; otherwise only the filter selection is dropped and the layer becomes the
        /// layout again.
        /// </summary>
        internal void SetCurrentLayoutBase(uint layoutID)
        {
            Layer layer = _layers.Find(x => x.ID == layoutID);

            if (layer == null)
            {
                return;
            }

            if (CurrentLayer != layer)
            {
                SetCurrentLayerBase(layer.ID);
                return;
            }

            _currentFilter = null;
            _currentLayout = layer;
        }

        /// <summary>
        /// Recomputes each layer's state against the current layer's index and returns the layers
        /// whose state changed; an empty list when no current layer is given.
        /// </summary>
        internal List<ILayer> ChangeLayersEnabled(ILayer currentLayer)
        {
            var result = new List<ILayer>();
            if (currentLayer == null)
            {
                return result;
            }

            var indexCurrentLayer = _layers.IndexOf((Layer)currentLayer);
            // Example: with the current layer at index 1, a Standart layer at index 2 becomes
            // ReadOnly and a ReadOnly layer at index 0 becomes Standart; both are returned, and
            // Disabled layers are left alone.
            _layers.ForEach((x) =>
            {
                if (CheckLayerEnabled(x, indexCurrentLayer))
                {
                    result.Add(x);
                }
            });

            return result;
        }

        /// <summary>
        /// Appends the base image layer, sends AddImageLayerOperation through Enqueue (so it
        /// renders unless batched), and keeps the image for later temperature/tint and load-state
        /// queries.
        /// </summary>
        internal ILayer AddInitialImageLayer(MiplImage image, string cacheNameImageFile, string layerName, bool isHideLayer)
        {
            var idLayer = _numberGenerator.GetNextID();
            Layer layer = new Layer(idLayer, layerName, cacheNameImageFile, image, isHideLayer, true);
            _layers.Add(layer);
            Enqueue(new AddImageLayerOperation(image, idLayer));
            _image = image;

            return layer;
        }

        /// <summary>
        /// The model is updated only when the layer exists, but the operation is enqueued even for
        /// an unknown ID.
        /// </summary>
        public void SetImageMappingModeBase(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            Layer layer = _layers.FirstOrDefault(x => x.ID == layerId);
            if (layer != null)
            {
                layer.ImageMappingMode = imageMappingMode;
                layer.ChangeState();
            }

            Enqueue(new SetImageMappingModeOperation(layerId, imageMappingMode, ignoreRotation));
        }

        /// <summary>
        /// The layer takes its image source from the given image and the storage's file name, is
        /// added without a render request, and becomes the current layer.
        /// </summary>
        internal ILayer AddInitialAdjustmentLayer(MiplImage image)
        {
            var idLayer = _numberGenerator.GetNextID();
            string nameFile = ImageStorage.ImageInfo.FileName;
            var numberLayerName = _numberGenerator.GetNextLayerNameNumber();
            Layer layer = new Layer(idLayer, numberLayerName);
            layer.SetImageSourceForInitialLayer(image, nameFile);

            _layers.Add(layer);
            EnqueueWithoutRender(new AddAdjustmentLayerOperation(idLayer));
            SetCurrentLayerBase(idLayer);

            return layer;
        }

        internal IFilterDTO AddInitialFilters(ILayer layer)
	    {
		    // Adds the RawDevelopment filter as the layer's first filter and hidden; returns null
		    // when the filter catalogue has no entry for it.
		    AdjustmentLayerInfo info = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Infrastructure.Enums.Filters.RawDevelopment));

		    if (info != null)
		    {
			    return AddFilter(layer, info, null, true, true);
		    }

		    return null;
	    }

        /// <summary>
        /// A supplied ID is reused as given; otherwise a new one is drawn. A display number is
        /// drawn in both cases.
        /// </summary>
        internal ILayer AddAdjustmentLayerAfterLayerBase(uint afterLayerID, uint? id)
        {
            uint idLayer;
            if (id.HasValue)
            {
                idLayer = id.Value;
            }
            else
            {
                idLayer = _numberGenerator.GetNextID();
            }
            
            var numberLayerName = _numberGenerator.GetNextLayerNameNumber();
            
            Layer layer = new Layer(idLayer, numberLayerName);
            // The new layer goes directly after afterLayerID; when that ID is unknown, Find yields
            // null, IndexOf returns -1 and the layer is inserted at index 0.
            var posInsertLayer = _layers.IndexOf(_layers.Find(x => x.ID == afterLayerID));
            _layers.Insert(posInsertLayer + 1, layer);

            EnqueueWithoutRender(new AddAdjustmentLayerOperation(idLayer, afterLayerID));

            return layer;
        }

        internal ILayer AddImageLayerWithInitialFilterBase(AddImageLayerParameters parameters)
        {
            return AddImageLayerAfterLayerBase(parameters, true);
        }

        internal ILayer AddImageLayerAfterLayerBase(AddImageLayerParameters parameters, bool addInitialFilters = false)
        {
            // The layer addition and any initial filters are batched so they reach the pipelines
            // together with one render request, or join an outer batch if one is already open.
            BeginUpdate();

            // Captured before an ID is assigned, because the next lines write the new ID back into
            // parameters, which the caller also sees.
            var isNewLayer = !parameters.Id.HasValue;
            if (!parameters.Id.HasValue)
            {
                parameters.Id = _numberGenerator.GetNextID();
            }
            
            Layer layer = new Layer(parameters);
            var posInsertLayer = _layers.IndexOf(_layers.Find(x => x.ID == parameters.LayerAfterId));
            _layers.Insert(posInsertLayer + 1, layer);

            EnqueueWithoutRender(new AddImageLayerAfterLayerOperation(parameters));

            // Initial filters are added only for layers created with a fresh ID, not for layers
            // rebuilt with an existing ID.
            if (addInitialFilters && isNewLayer)
            {
                AddInitialFilters(layer);
            }

            EndUpdate();

            return layer;
        }

        /// <summary>
        /// Blocks the calling thread until the main pipeline runs the operation and its callback
        /// hands back the image; no render is requested.
        /// </summary>
        internal MiplImage PrepareEraseBase()
        {
            ManualResetEventSlim prepareEraseFinished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationForMainWithoutRender(new PrepareEraseOperation((image) =>
            {
                result = image;
                prepareEraseFinished.Set();
            }), true);

            prepareEraseFinished.Wait();
            if (result == null)
            {
                return null;
            }

            return result;
        }

        internal void SetImageOrientationBase(ImageOrientationEnum imageOrientationEnum)
        {
            EnqueueWithoutRender(new Common.Core.Operations.SetImageOrientationOperation(imageOrientationEnum));
        }

        internal void SetLayerNameBase(ILayer layer, string name)
        {
            (layer as Layer).Name = name;
            (layer as Layer).ChangeState();
        }

        /// <summary>
        /// Returns null without enqueuing anything when the layer has no mask; otherwise blocks
        /// until the main pipeline returns the erased image.
        /// </summary>
        internal MiplImage EraseBase(uint operateOnLayerID)
        {
            if (GetLayer(operateOnLayerID).Mask == null)
            {
                return null;
            }

            ManualResetEventSlim eraseFinished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationForMainWithoutRender(new EraseOperation(operateOnLayerID, (image) =>
            {
                result = image;
                eraseFinished.Set();
            }), true);

            eraseFinished.Wait();

            return result;
        }

        internal MiplImage PrepareCloneAndStampBase()
        {
            // The region covers the whole current image from the origin; for a 4000x3000 image it
            // is Rectangle(0, 0, 4000, 3000).
            Size sourceSize = _imageStorage.ImageInfo.CurrentImageSize;
            Rectangle fullImageROI = new Rectangle(Point.Empty, sourceSize);

            ManualResetEventSlim prepareFinished = new ManualResetEventSlim();
            MiplImage result = null;
            EnqueueOperationForMainWithoutRender(new PrepareCloneAndStampOperation(fullImageROI, sourceSize, (image) =>
            {
                result = image;
                prepareFinished.Set();
            }), true);

            prepareFinished.Wait();
            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Runs on the clone-and-stamp pipeline and waits for its result. Clone-and-stamp mode is
        /// exited only after the callback has fired, so the completing operation runs while the
        /// mode is still active.
        /// </summary>
        internal MiplImage CompleteCloneAndStampBase()
        {
            ManualResetEventSlim completeFinished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationCloneAndStamp(new CompleteCloneAndStampOperation((image) =>
            {
                result = image;
                completeFinished.Set();
            }));

            completeFinished.Wait();
            _processingManager.ExitCloneAndStampMode();
            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Two steps: the luminosity mask is fetched synchronously from the main pipeline, then set
        /// on the layer through Enqueue, so the set is batched like any other change.
        /// </summary>
        internal void SetLuminosityMaskBase(uint layerID)
        {
            ManualResetEventSlim wait = new ManualResetEventSlim();
            Size size = _imageStorage.ImageInfo.CurrentImageSize;

            MiplMaskImage result = null;

            EnqueueOperationForMainWithoutRender(new GetLuminosityMaskOperation((mask) =>
            {
                result = mask;
                wait.Set();
            }), true);

            wait.Wait();

            Enqueue(new SetUncompressedMaskOperation(layerID, result));
       }

        /// <summary>
        /// Blocks until the main pipeline returns the merged image at the current image size.
        /// </summary>
        internal MiplImage GetMergedImageBase()
        {
            var resultWait = new ManualResetEventSlim();
            MiplImage result = null;

            _processingManager.EnqueueOperationMain(new GetMergedImageOperation(_imageStorage.ImageInfo.CurrentImageSize, image =>
            {
                result = image;
                resultWait.Set();
            }));

            resultWait.Wait();
            return result;
        }

        /// <summary>
        /// Adjustment layers keep no cache file name; the call is ignored for them.
        /// </summary>
        internal void SetLayerCacheNameImageFileBase(ILayer layer, string cacheNameImageFile)
        {
            if (layer.LayerType == LayerTypeEnum.AdjustmentLayer)
            {
                return;
            }
            (layer as Layer).CacheNameImageFile = cacheNameImageFile;
        }

        /// <summary>
        /// Returns the neighbouring layer that becomes relevant after removal, or null when the ID
        /// is unknown.
        /// </summary>
        internal ILayer RemoveLayerBase(uint layerID)
        {
            Layer layerRemove = _layers.Find(x => x.ID == layerID);
            if (layerRemove == null)
            {
                return null;
            }
            
            // Computed before removal. Example: removing index 2 of three layers returns the layer
            // at index 1; removing index 0 returns the layer that slides into index 0.
            int layerPos = GetPosPreviosLayer(layerRemove);  
            int layerRemovePos = _layers.IndexOf(layerRemove);
            _layers.Remove(layerRemove);
            
            // Every layer from the removed position onward has shifted down one place, so each is
            // marked changed.
            ChangeLayersStateAfterPos(layerRemovePos);

            _numberGenerator.RemoveLayerNameNumberFromUse(layerRemove.DisplayNumber);

            Enqueue(new RemoveLayerOperation(layerID));

            return _layers[layerPos];
        }

        /// <summary>
        /// Nothing happens for a null layer or an unknown top-level filter ID; subfilters are not
        /// searched here.
        /// </summary>
        internal void RemoveFilterBase(ILayer layer, uint filterID)
        {
            if (layer == null)
            {
                return;
            }
            
            var filterRemove = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (filterRemove == null)
            {
                return;
            }

            // Stays 0 when the RawDevelopment filter of an image layer is hidden and reset instead
            // of removed, so every filter of the layer is then marked changed.
            var filterPos = 0;
            if (!TryRemoveDevelopAdjustmentLayer(layer, filterRemove))
            {
                // The removal is enqueued before the list changes, and only filters from the
                // removed position onward are marked changed afterwards.
                Enqueue(new RemoveFilterOperation(filterID));
                filterPos = layer.FiltersGroup.Filters.IndexOf(filterRemove);
                layer.FiltersGroup.Filters.Remove(filterRemove);
            }
            
            (layer as Layer).ChangeState();
            ChangeFiltersStateAfterPos(layer, filterPos);
        }

        internal void ChangeOriginal(MiplImageData imageData)
        {
            Enqueue(new SetImageAsOriginalOperation(imageData));
        }

        /// <summary>
        /// Clearing the Uuid means a later SetPresetBase no longer treats the same preset as
        /// already applied.
        /// </summary>
        internal void SetIsPresetChanged(ILayer layer)
        {
            (layer as Layer).IsPresetChanged = true;
            (layer as Layer).FiltersGroup.Uuid = string.Empty;
        }

        /// <summary>
        /// A fresh random workspace ID plus the changed flag make SetWorkspaceBase reapply any
        /// workspace, including the one last chosen.
        /// </summary>
        internal void SetIsWorkspaceChanged(ILayer layer)
        {
            (layer as Layer).IsWorkspaceChanged = true;
            (layer as Layer).SetWorkspaceId(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Replaces the layer's filter group with a new group under a new ID. Only the model
        /// changes here; no processing operations are sent.
        /// </summary>
        internal IFiltersGroupDTO SetFilterGroupBase(ILayer layer, List<IFilterDTO> filters)
        {
            Layer layerSource = layer as Layer;
            if (layerSource == null)
            {
                return null;
            }
            
            var filtersGroupDTO = new FiltersGroupDTO();
            filtersGroupDTO.Filters = filters;
            filtersGroupDTO.ID = _numberGenerator.GetNextID();
            layerSource.FiltersGroup = filtersGroupDTO;

            layerSource.ChangeState();
            layerSource.IsPresetChanged = false;

            return filtersGroupDTO;
        }

        /// <summary>
        /// Unknown IDs leave the order unchanged. The target index is read before removal, so
        /// moving upward lands after the target layer.
        /// </summary>
        internal void MoveLayerBase(uint layerID, uint moveOverLayerID)
        {
            int indexLayerMove = _layers.FindIndex(x => x.ID == layerID);
            if (indexLayerMove == -1)
            {
                return;
            }
            
            int indexLayerMoveOver = _layers.FindIndex(x => x.ID == moveOverLayerID);
            if (indexLayerMoveOver == -1)
            {
                return;
            }

            var layerMove = _layers[indexLayerMove];
            // Example: in [A,B,C,D,E], moving B over D removes index 1 and inserts at 3, giving
            // [A,C,D,B,E]; the range call then marks indexes 1 and 2 (C and D) as changed.
            _layers.RemoveAt(indexLayerMove);
            _layers.Insert(indexLayerMoveOver, layerMove);

            ChangeLayersStateRange(indexLayerMove, indexLayerMoveOver);
            Enqueue(new MoveLayerOperation(layerID, moveOverLayerID));
        }

        /// <summary>
        /// Updates the layer's opacity, marks it changed and enqueues the operation; unknown IDs
        /// are ignored.
        /// </summary>
        internal void SetLayerOpacityBase(uint layerID, double opacity)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null)
            {
                return;
            }
            layer.Opacity = opacity;
            layer.ChangeState();
            Enqueue(new SetLayerOpacityOperation(layerID, opacity));
        }

        /// <summary>
        /// Updates the layer's filters amount, marks it changed and enqueues the operation; unknown
        /// IDs are ignored.
        /// </summary>
        internal void SetFiltersAmountBase(uint layerID, double newAmount)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null )
            {
                return;
            }
            layer.FiltersAmount = newAmount;
            layer.ChangeState();
            Enqueue(new SetFiltersAmountOperation(layerID, newAmount));
        }

        /// <summary>
        /// The filter is looked up at any depth of the layer's tree, and the opacity operation is
        /// keyed by the filter ID rather than the layer ID.
        /// </summary>
        internal void SetFilterOpacityBase(uint layerID, uint filterID, double opacity)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            
            IFilterDTO filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }
            
            (filter as FilterDTO).Opacity = opacity;
            ChangeStatesIfFilterChanged(layer, filterID);
            Enqueue(new SetLayerOpacityOperation(filterID, opacity));
        }

        /// <summary>
        /// Enabled maps to Standart and disabled to ReadOnly in the model; the operation carries
        /// only the boolean.
        /// </summary>
        internal void SetFilterEnabledBase(uint layerID, uint filterID, bool isEnable)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            
            IFilterDTO filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }
            
            if (isEnable)
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.Standart;
            }
            else
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.ReadOnly;
            }
            
            ChangeStatesIfFilterChanged(layer, filterID);
            Enqueue(new SetLayerEnableOperation(filterID, isEnable));
        }

        /// <summary>
        /// Changes only the model flag; no state change is marked and nothing is enqueued.
        /// </summary>
        internal void SetFilterWrappedBase(uint layerID, uint filterID, bool isFilterWrapped)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            IFilterDTO filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }
            else
            {
                ((FilterDTO)filter).IsFilterWrapped = isFilterWrapped;
            }
        }

        /// <summary>
        /// Sends disable operations without touching the model's LayerEnabled values, so
        /// SetAllFilterEnableForExtraFilterBase can restore the previous state from the model
        /// afterwards.
        /// </summary>
        internal void SetAllFilterDisableForExtraFilterBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null)
            {
                return;
            }

            var filters = layer.FiltersGroup.Filters.ToList();
            for(int i = 0; i < filters.Count; i++)
            {
                // On image layers the first filter is left running.
                if (i == 0 && layer.LayerType == LayerTypeEnum.ImageLayer)
                {
                    continue;
                }
               

                // Filters already Disabled in the model are skipped.
                if (filters[i].LayerEnabled != LayerEnabledEnum.Disabled)
                {
                    Enqueue(new SetLayerEnableOperation(filters[i].ID, false));
                }
            }
        }

        /// <summary>
        /// Re-enables only filters whose model state is Standart; ReadOnly and Disabled filters
        /// stay off in processing, and the first filter of an image layer is again skipped.
        /// </summary>
        internal void SetAllFilterEnableForExtraFilterBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filters = layer.FiltersGroup.Filters.ToList();
            for (int i = 0; i < filters.Count; i++)
            {
                if (i == 0 && layer.LayerType == LayerTypeEnum.ImageLayer)
                {
                    continue;
                }

                if (filters[i].LayerEnabled == LayerEnabledEnum.Standart)
                {
                    Enqueue(new SetLayerEnableOperation(filters[i].ID, true));
                }
            }
        }

        /// <summary>
        /// Returns a clone of the layer's filter group with its first top-level LensCorrection
        /// filter removed, or null for an unknown layer.
        /// </summary>
        internal IFiltersGroupDTO CloneFiltersGroupForNewPresetBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filtersGroup = (IFiltersGroupDTO)layer.FiltersGroup.Clone();

            var developFilter = filtersGroup.Filters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.LensCorrection);
            if (developFilter != null)
            {
                filtersGroup.Filters.Remove(developFilter);
            }

            return filtersGroup;
        }

        /// <summary>
        /// The changed flag is kept on the layer alongside the mode, and the operation goes through
        /// Enqueue so it renders unless batched.
        /// </summary>
        internal void SetLayerBlendModeBase(uint layerID, BlendModeEnum blendMode)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null)
            {
                return;
            }
            
            layer.BlendMode = blendMode;
            layer.IsBlendModeChanged = true;
            layer.ChangeState();
            Enqueue(new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Sends the mode to the low pipeline with a low render only; the model and the full
        /// pipelines keep the committed mode.
        /// </summary>
        internal void PreviewBlendModeBase(uint layerID, BlendModeEnum blendMode)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null)
            {
                return;
            }

            EnqueuePreview(new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Sends the stored mode to the low pipeline without a render, then a pause through the
        /// zoom pipeline, which requests a zoom render when the image state allows it.
        /// </summary>
        internal void ReturnBlendModeAfterPreviewBase(uint layerID, BlendModeEnum blendMode)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if(layer == null)
            {
                return;
            }

            EnqueuePreview(new SetBlendModeOperation(layerID, blendMode), false);
            EnqueueOperationOnlyForZoom(new PauseOperation());
        }

        /// <summary>
        /// Sends a no-op through Enqueue; outside a batch this still sends a render request to the
        /// fit-to-screen and zoom pipelines.
        /// </summary>
        internal void AddEmptyOperationBase()
        {
            Enqueue(new PauseOperation());
        }

        /// <summary>
        /// Works on a filter at any depth; the model is changed first, then the layer and the
        /// filter's ancestors are marked changed, then the operation is enqueued.
        /// </summary>
        internal void SetFilterBlendModeBase(uint layerID, uint filterID, BlendModeEnum blendMode)
        {
            IFilterDTO filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            (filter as FilterDTO).BlendMode = blendMode;
            (filter as FilterDTO).IsBlendModeChanged = true;
            ChangeStatesIfFilterChanged(layerID, filterID);
            Enqueue(new SetBlendModeOperation(filterID, blendMode));
        }
        
        /// <summary>
        /// The new state is chosen by LayerEnableEnumConverter from the layer's current state and
        /// whether it sits above the current layer in the list.
        /// </summary>
        internal void ChangeLayerEnabledBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.ChangeState();
            bool isFilterAfterCurrent = _layers.IndexOf(layer) > _layers.IndexOf(_currentLayer);
            LayerEnabledEnum laterEnabled = LayerEnableEnumConverter.ChangeEnabledConvert(layer.LayerEnabled, isFilterAfterCurrent);
            ChangeLayerEnabled(layer, laterEnabled);
        }

        /// <summary>
        /// Expects the filter with filterDodgeBurnID to hold a RawDevelopmentDodgeAndBurn subfilter
        /// with RawDevelopmentBlackImage and RawDevelopmentWhiteImage subfilters. Any missing level
        /// throws and is rethrown as a plain Exception whose message is prefixed with "Changed
        /// layer logic.".
        /// </summary>
        internal void PrepareFilterDodgeBurnBase(uint layerID, uint filterDodgeBurnID)
        {
	        try
	        {
		        Layer layer = _layers.Find(x => x.ID == layerID);

		        IFilterDTO filterDodgeBurnSubFilter = layer.FiltersGroup.Filters.FirstOrDefault(x => x.ID == filterDodgeBurnID).SubFilters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentDodgeAndBurn);
		        IFilterDTO filterBlack = filterDodgeBurnSubFilter.SubFilters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentBlackImage);
		        IFilterDTO filterWhite = filterDodgeBurnSubFilter.SubFilters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentWhiteImage);

                // A black image filter that already has a mask is taken as prepared, and nothing
                // else is changed.
                if (filterBlack.Mask != null)
                {
                    return;
                }

                // On the black image filter the effect with ParamName "A" is set to 1 and every
                // other effect to 0; each value is sent to the zoom pipeline only, with a zoom
                // render request.
                filterBlack.Effects.ForEach((x) =>
                {
                    IEffectMIPL effect = x as IEffectMIPL;
                    if (effect.ParamName == "A")
                    {
                        (x as EffectDTO).Value = 1;
                    }
                    else
                    {
                        (x as EffectDTO).Value = 0;
                    }
                    SetEffectParameterForDodgeBurn(layerID, filterBlack.ID, effect.EffectID, effect.ParamName, effect.GetValue());
                    x.ChangeState();
                });
                ChangeStatesIfFilterChanged(layer, filterBlack.ID);

                // Every effect of the white image filter is set to 1, again only on the zoom
                // pipeline.
                filterWhite.Effects.ForEach((x) =>
                {
                    IEffectMIPL effect = x as IEffectMIPL;
                    (x as EffectDTO).Value = 1;
                    SetEffectParameterForDodgeBurn(layerID, filterWhite.ID, effect.EffectID, effect.ParamName, effect.GetValue());
                    x.ChangeState();
                });
                ChangeStatesIfFilterChanged(layer, filterWhite.ID);

                (filterDodgeBurnSubFilter as FilterDTO).BlendMode = BlendModeEnum.SubtractSat;
                // The blend mode is changed in the model and sent to the zoom pipeline without a
                // render; the mask fill that follows requests the render.
                EnqueueOperationOnlyForZoom(new SetBlendModeOperation(filterDodgeBurnSubFilter.ID, BlendModeEnum.SubtractSat), false);

                EnqueueOperationOnlyForZoom(new CreateMaskWithSizeOperation(filterBlack.ID, 0.5f));
            }
	        catch (Exception error)
	        {
		        throw new Exception("Changed layer logic. " + error.Message);
	        }
        }

        /// <summary>
        /// Unlike the blend-mode preview, the model keeps the new opacity; only the processing side
        /// is limited to the low pipeline.
        /// </summary>
        internal void PreviewSetOpacityBase(uint layerID, double newOpacity)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.Opacity = newOpacity;
            layer.ChangeState();
            EnqueuePreview(new SetLayerOpacityOperation(layerID, newOpacity));
        }

        /// <summary>
        /// Like the opacity preview, the model keeps the new amount and only the low pipeline
        /// receives the operation.
        /// </summary>
        internal void PreviewSetFiltersAmountBase(uint layerID, double newAmount)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();
            EnqueuePreview(new SetFiltersAmountOperation(layerID, newAmount));
        }

        /// <summary>
        /// Works on a filter at any depth; the model keeps the new opacity and only the low
        /// pipeline receives it.
        /// </summary>
        internal void PreviewSetOpacityFilterBase(uint layerID, uint filterID, double newOpacity)
        {
            IFilterDTO filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            (filter as FilterDTO).Opacity = newOpacity;
            ChangeStatesIfFilterChanged(layerID, filterID);
            EnqueuePreview(new SetLayerOpacityOperation(filterID, newOpacity));
        }

        /// <summary>
        /// Does nothing when the layer is unknown or has no top-level RawDevelopment filter.
        /// </summary>
        internal void SetDevelopParameterValueBase(uint layerID, string paramName, double value)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filterDTO = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == Infrastructure.Enums.Filters.RawDevelopment);
            if (filterDTO == null)
            {
                return;
            }

            SetDevelopParameterValue(layer, filterDTO, paramName, value);
        }

        /// <summary>
        /// The stored effect is matched by both ParamName and EffectName. An unchanged value
        /// returns null and sends nothing.
        /// </summary>
        internal IEffectDTO SetEffectParameterBase(IEffectDTO effect, double value, bool clearCache = false)
        {
            var layerID = (effect as EffectDTO).LayerID;
            var filterID = (effect as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var currentEffect = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            if (currentEffect.Value == value)
            {
                return null;
            }

            // States are marked even when the following check blocks the change.
            ChangeStatesIfFilterChanged(layerID, filterID);
            currentEffect.ChangeState();

            // Before the image reaches a valid initial state, a RawDevelopment effect is returned
            // unchanged and its value is not stored or sent.
            if (!GetCanApplyRawDevelopChanges(filter.FilterType))
            {
                return currentEffect;
            }

            return InternalSetEffectParameter(currentEffect, value, clearCache);
        }

        /// <summary>
        /// Works on a clone, so the stored effect keeps its value; the returned clone carries the
        /// previewed value, or null when the value is unchanged.
        /// </summary>
        public IEffectDTO PreviewSetEffectParameterBase(IEffectDTO effect, double value)
        {
            var layerID = (effect as EffectDTO).LayerID;
            var filterID = (effect as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var currentEffect = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            if (currentEffect.Value == value)
            {
                return null;
            }

            var newEffect = (EffectDTO)currentEffect.Clone();
            newEffect.Value = value;
            IEffectMIPL effectMIPL = newEffect;

            ChangeStatesIfFilterChanged(layerID, filterID);
            // The helper inspects the effect and parameter names to decide the lens-correction
            // preview flag that its later render settings use.
            _layersSettingsHelper.SetIsLensCorrectionPreviewFlag(effect.EffectName, effect.ParamName);

            if (GetCanApplyRawDevelopChanges(filter.FilterType))
            {
                // Sharpening is previewed only on the zoom pipeline, with no low-resolution
                // render; other filters go to the low pipeline.
                if (filter.FilterType == Infrastructure.Enums.Filters.RawDevelopmentSharpen)
                {
                    SetPreviewEffectParameterWithoutLowRes(effectMIPL.FilterID, effectMIPL.EffectID, effectMIPL.ParamName, effectMIPL.GetValue());
                    return newEffect;
                }

                SetPreviewEffectParameter(effectMIPL.FilterID, effectMIPL.EffectID, effectMIPL.ParamName, effectMIPL.GetValue());
            }

            return newEffect;
        }

        /// <summary>
        /// Marks states and stores the optional data through CacheOptionalData; blocked
        /// RawDevelopment changes return the stored effect unchanged.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataBase(IEffectDTO effect, object optionalData)
        {
            var layerID = (effect as EffectDTO).LayerID;
            var filterID = (effect as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var currentEffect = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(layerID, filterID);
            currentEffect.ChangeState();
            if (!GetCanApplyRawDevelopChanges(filter.FilterType))
            {
                return currentEffect;
            }

            return InternalSetParameterOptionalData(currentEffect, optionalData);
        }

        /// <summary>
        /// Only the model's optional-data info is set; nothing is sent to processing and no state
        /// is marked.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataInfoBase(IEffectDTO effect, object optionalDataInfo)
        {
            var layerID = (effect as EffectDTO).LayerID;
            var filterID = (effect as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var currentEffect = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            return InternalSetParameterOptionalDataInfo(currentEffect, optionalDataInfo);
        }

        /// <summary>
        /// Always returns the stored effect, not the clone; the clone only carries the new data
        /// into the preview operation on the low pipeline.
        /// </summary>
        public IEffectDTO PreviewSetOptionalDataBase(IEffectDTO effect, object newOptionalData)
        {
            var layerID = (effect as EffectDTO).LayerID;
            var filterID = (effect as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            ChangeStatesIfFilterChanged(layerID, filterID);
            var currentEffect = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            var newEffect = (EffectDTO)currentEffect.Clone();
            newEffect.OptionalData = newOptionalData;
            IEffectMIPL effectMIPL = newEffect;

            if (!GetCanApplyRawDevelopChanges(filter.FilterType))
            {
                return currentEffect;
            }

            SetPreviewParameterOptinalData(effectMIPL.FilterID, effectMIPL.EffectID, effectMIPL.ParamName, effectMIPL.OptionalData);
            return currentEffect;
        }

        /// <summary>
        /// Returns null for an unknown layer or filter name.
        /// </summary>
        internal IFilterDTO AddFilterBase(uint layerID, string filterName, IFilterDTO historyFilter)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            AdjustmentLayerInfo filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }

            Filters filterType = FilterNamesCollection.ToFilterNamesEnum(filterInfo.Identifier);

            // A layer holds at most one RawDevelopment filter through this path: when one already
            // exists it is made visible again and returned instead of adding a second.
            IFilterDTO developmentFilter = CheckDevelopmentAdjustmentLayer(filterType, layer);
            if (developmentFilter != null)
            {
                return developmentFilter;
            }

            var isFilterCanAddInFirstPosition = IsFilterCanAddInFirstPosition(filterType);
            var isHidden = false;
            // A history filter supplies its hidden flag here, and its ID through
            // CreateNewFilterBase, so a restored filter keeps its identity.
            if (historyFilter != null)
            {
                isHidden = historyFilter.IsHidden;
            }

            List<EffectDTO> effectsDTO = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);

            var name = filterInfo.Name;
            // Raw layers use the catalogue's raw-specific name when one is defined.
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }

            FilterDTO filter = CreateNewFilterBase(layer, layer.ID, name, filterType, effectsDTO, filterInfo.Child, historyFilter, isFilterCanAddInFirstPosition, isHidden);
            
            // RawDevelopment is inserted first, matching the isFirstChild flag passed to the add
            // operation; every other filter is appended.
            if (isFilterCanAddInFirstPosition)
            {
                layer.FiltersGroup.Filters.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Filters.Add(filter);
            }

            layer.ChangeState();

            return filter;
        }

        /// <summary>
        /// Builds new filters with new IDs from the workspace's filter templates and installs them
        /// as a new group; the layer's workspace ID is set first.
        /// </summary>
        internal IFiltersGroupDTO CreateFilterGroupBase(ILayer layer, WorkspaceInfo workspace)
        {
            var filtersGroup = AppStorages.WorkspacesList.GetWorkspaceFiltersGroup(workspace, layer.LayerType, layer.IsRaw);

            (layer as Layer)?.SetWorkspaceId(workspace.Identifier);

            List<IFilterDTO> filterList = new List<IFilterDTO>();
            foreach (var filterDTO in filtersGroup.Filters)
            {
                var filter = CreateNewFilterBase(layer, layer.ID, filterDTO.Name, filterDTO.FilterType, filterDTO.Effects.Cast<EffectDTO>().ToList(), filterDTO.SubFilters, null);
                filterList.Add(filter);
            }
            
            return SetFilterGroupBase(layer, filterList);
        }

        /// <summary>
        /// Returns null for an unknown layer; otherwise the catalogue's group for the workspace,
        /// chosen by layer type and raw flag.
        /// </summary>
        private IFiltersGroupDTO GetWorkspaceFilterGroupBase(uint layerID, string workspaceId)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            return AppStorages.WorkspacesList.GetWorkspaceFiltersGroup(workspaceId, layer.LayerType, layer.IsRaw);
        }

        /// <summary>
        /// Image layers hold their own lens correction; an adjustment layer only reaches one when
        /// it sits at index 1, and then it uses the layer at index 0. Other positions return null.
        /// </summary>
        internal IFilterDTO GetLensCorrectionBase(uint layerID, bool isCreate = false)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }
            
            switch (layer.LayerType)
            {
                case LayerTypeEnum.ImageLayer:
                {
                    return GetLensCorrection(layer, isCreate);
                }
                case LayerTypeEnum.AdjustmentLayer:
                {
                    if (_layers.IndexOf(layer) == 1)
                    {
                        return GetLensCorrection(_layers[0], isCreate);
                    }

                    break;
                }
            }

            return null;
        }

        internal bool IsCanContainLensCorrectionFilterBase(uint layerID)
        {
            // Without the Majors permission no layer can hold lens correction.
            if (!ApplicationHelper.Instance.IsEnabled(Infrastructure.Enums.PermissionEnum.Majors))
            {
                return false;
            }

            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return false;
            }

            // Same position rule as GetLensCorrectionBase: image layers always, adjustment layers
            // only at index 1.
            switch (layer.LayerType)
            {
                case LayerTypeEnum.ImageLayer:
                {
                    return true;
                }
                    case LayerTypeEnum.AdjustmentLayer:
                    {
                        if (_layers.IndexOf(layer) == 1)
                        {
                            return true;
                        }

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Looks only at top-level filters of the current layer; an unknown ID or no current layer
        /// sets both the current filter and the current layout to null.
        /// </summary>
        internal IFilterDTO SelectFilterBase(uint filterID)
        {
            IFilterDTO filter = _currentLayer?.FiltersGroup.Filters.Where(x => x.ID == filterID).FirstOrDefault();
            _currentFilter = filter;
            _currentLayout = filter;

            return filter;
        }
        
        internal IFilterDTO GetFilterDodgeBurnBase(IFilterDTO filterDodgeBurn)
        {
            // Follows the dodge-and-burn subfilter to its black image subfilter; null when the
            // first level is missing.
            var filterDodgeBurnSubFilter = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentDodgeAndBurn);
            if (filterDodgeBurnSubFilter == null)
            {
                return null;
            }
            return filterDodgeBurnSubFilter.SubFilters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentBlackImage);
        }

        /// <summary>
        /// Returns the first top-level DodgeAndBurn filter of the matching layer, or null when the
        /// layer is null or unknown.
        /// </summary>
        internal IFilterDTO GetParentFilterDodgeBurnBase(ILayer parentLayer)
        {
            if (parentLayer == null)
            {
                return null;
            }

            Layer layer = _layers.Find(x => x.ID == parentLayer.ID);
            if (layer == null)
            {
                return null;
            }

            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.DodgeAndBurn);
            
        }

        internal void ResetAllFiltersBase(uint layerID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ResetFilterGroup(layer);
        }

        /// <summary>
        /// When the layer is at index 1, every filter of the layer at index 0 is reset, not only
        /// its lens correction.
        /// </summary>
        internal void ResetLensCorrection(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                return;
            }

            if (IsFirstAdjustmentLayer(layer))
            {
                ResetFilterGroup(_layers[0]);
            }
        }

        /// <summary>
        /// Resets one filter found at any depth of the layer's tree; unknown layer or filter does
        /// nothing.
        /// </summary>
        internal void ResetFilterBase(uint layerID, uint filterID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            ResetFilter(layer, filter as FilterDTO);
        }

        /// <summary>
        /// The move is enqueued before the model list changes, and the same remove-then-insert
        /// index rule as MoveLayerBase applies, so moving to a higher index lands after the target.
        /// </summary>
        internal void MoveFilterBase(uint layerID, uint filterID, uint moveOverFilterID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            int indexFilterMove = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == filterID);
            int indexFilterMoveOver = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == moveOverFilterID);
            Enqueue(new MoveFilterOperation(filterID, moveOverFilterID));

            var filterMove = layer.FiltersGroup.Filters[indexFilterMove];
            layer.FiltersGroup.Filters.RemoveAt(indexFilterMove);
            layer.FiltersGroup.Filters.Insert(indexFilterMoveOver, filterMove);

            layer.ChangeState();
            ChangeFiltersStateRange(layer, indexFilterMove, indexFilterMoveOver);
        }

        /// <summary>
        /// Only top-level filters are returned; nested DodgeAndBurn filters are not collected.
        /// </summary>
        internal List<IFilterDTO> GetFiltersListDodgeBurnBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == Infrastructure.Enums.Filters.DodgeAndBurn).ToList();
        }

        /// <summary>
        /// Only top-level SunIllumination filters are returned.
        /// </summary>
        internal List<IFilterDTO> GetFiltersListSunLightRaysBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == Infrastructure.Enums.Filters.SunIllumination).ToList();
        }

        /// <summary>
        /// Returns a new list of clones in the same order, so callers can keep a snapshot that
        /// later changes to the model do not reorder.
        /// </summary>
        internal List<ILayer> CloneLayersBase()
        {
            var layers = new List<ILayer>();

            _layers.ForEach(x =>
            {
                layers.Add((ILayer)x.Clone());
            });

            return layers;
        }

        /// <summary>
        /// The layout can be a layer or a filter; the model mask is set before the operation is
        /// enqueued.
        /// </summary>
        internal void SetMaskBase(ILayout layout, List<byte> mask)
        {
            layout.Mask = mask;
            Enqueue(new SetMaskOperation(layout.ID, mask));
        }

        /// <summary>
        /// Returns null when there is no preset or no layer, or when this exact preset (same
        /// non-empty Uuid) is already applied and not modified.
        /// </summary>
        internal IFiltersGroupDTO SetPresetBase(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return null;
            }

            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid) && layer.FiltersGroup.Uuid == presetData.Uuid && !layer.IsPresetChanged)
            {
                return null;
            }
            layer.IsPresetChanged = true;
            // The amount goes through SetFiltersAmountBase, so it is enqueued like a normal
            // change.
            SetFiltersAmountBase(layerID, presetData.Amount);

            // Lens correction is handled apart from the loop: it is created on demand, possibly on
            // the layer at index 0, and filled from the preset.
            var developFilter = presetData.Filters?.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.LensCorrection);
            if (developFilter != null)
            {
                var lensCorrection = GetLensCorrectionBase(layer.ID, true);
                if (lensCorrection != null)
                {
                    InternalSetFilterValues(layerID, developFilter, lensCorrection);
                }
            }

            // Every other filter takes values from the preset filter of the same type, or is reset
            // when the preset has none.
            foreach (var filter in layer.FiltersGroup.Filters)
            {
                if (filter.FilterType == Infrastructure.Enums.Filters.LensCorrection)
                {
                    continue;
                }
                IFilterDTO filterSource = null;
                if (presetData.Filters != null)
                {
                    filterSource = presetData.Filters.FirstOrDefault(x => x.FilterType == filter.FilterType);
                }

                InternalSetFilterValues(layerID, filterSource, filter);
            }

            // A random workspace ID with the changed flag means any later workspace selection is
            // reapplied over this preset.
            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();
            
            return layer.FiltersGroup;
        }

        /// <summary>
        /// Returns null when the workspace has no group for this layer, the layer is unknown, or
        /// the same workspace is already applied unchanged.
        /// </summary>
        internal IFiltersGroupDTO SetWorkspaceBase(uint layerID, string workspaceId)
        {
            var workspaceFiltersGroup = GetWorkspaceFilterGroupBase(layerID, workspaceId);
            if (workspaceFiltersGroup == null)
            {
                return null;
            }

            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            if (layer.WorkspaceIdentifier == workspaceId && !layer.IsWorkspaceChanged)
            {
                return null;
            }
            // Removes every current filter by iterating a snapshot; a RawDevelopment filter on an
            // image layer is hidden and reset rather than removed.
            layer.FiltersGroup.Filters.ToList().ForEach(x =>
            {
                RemoveFilterBase(layer, x.ID);
            });
            foreach (var filterDto in workspaceFiltersGroup.Filters)
            {
                // AddFilterBase returns the existing RawDevelopment filter, unhidden, so its
                // values are copied through the develop-specific path that flattens subfilter
                // effects.
                var filter = AddFilterBase(layerID, FilterNamesCollection.ToFiltersName(filterDto.FilterType), null);

                if (filter != null && filter.FilterType == Infrastructure.Enums.Filters.RawDevelopment)
                {
                    InternalSetDevelopFilterValues(layerID, filterDto, filter);
                    continue;
                }
                InternalSetFilterValues(layerID, filterDto, filter);
            }

            layer.IsWorkspaceChanged = false;
            layer.SetWorkspaceId(workspaceId);
            layer.FiltersGroup.Uuid = workspaceFiltersGroup.Uuid;
            layer.ChangeState();
            
            return layer.FiltersGroup;
        }

        /// <summary>
        /// Like SetPresetBase but with no already-applied check: every filter is removed and the
        /// preset's filters are rebuilt from the catalogue before values are copied.
        /// </summary>
        internal IFiltersGroupDTO ForceSetPresetBase(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return null;
            }

            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            SetFiltersAmountBase(layerID, presetData.Amount);

            layer.FiltersGroup.Filters.ToList().ForEach(x =>
            {
                RemoveFilterBase(layer, x.ID);
            });
            
            if(presetData.Filters != null)
            {
                foreach (var filterDto in presetData.Filters)
                {
                    var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(filterDto.FilterType));
                    var filter = AddFilterBase(layerID, FilterNamesCollection.ToFiltersName(filterDto.FilterType), null);
                    if (filter != null && filter.FilterType == Infrastructure.Enums.Filters.RawDevelopment)
                    {
                        InternalSetDevelopFilterValues(layerID, filterDto, filter);
                        continue;
                    }
                    InternalSetFilterValues(layerID, filterDto, filter);
                }
            }
            
            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        public TransformPreparedImages PrepareTransform(uint layerID)
        {
            Layer layerBackground = null;
            var isLayerContains = false;

            // Walks the list up to the requested layer, remembering the last image layer seen at
            // or before it. Example: for [Img0, Adj1, Img2, Adj3] and Adj3's ID the background is
            // Img2.
            foreach (var layerDTO in _layers)
            {
                if (layerDTO.LayerType == LayerTypeEnum.ImageLayer)
                {
                    layerBackground = layerDTO;
                }

                if (layerDTO.ID == layerID)
                {
                    isLayerContains = true;
                    break;
                }
            }

            // Null when the ID is unknown or no image layer precedes it.
            if (isLayerContains == false || layerBackground == null)
            {
                return null;
            }

            var transformImageEvent = new ManualResetEventSlim();
            
            TransformImages miplResult = null;
            // Foreground settings come from the current layer's image size, background settings
            // from the current document size with crop applied.
            var foregroundSettings = GetTransformImageProcessorSettings(CurrentLayer.GetImageSize());
            var backgroundSettings = GetTransformImageProcessorSettings(_imageStorage.ImageInfo.CurrentImageSize);
            backgroundSettings.IsApplyCrop = true;
            EnqueueOperationForMainWithoutRender(new PrepareTransformOperation(layerBackground.ID,
                foregroundSettings,
                backgroundSettings,
                images =>
                {
                    miplResult = images;
                    transformImageEvent.Set();
                }), true);

            transformImageEvent.Wait();

            // The image layer that was found is reported as ForegroundImageLayer; both images are
            // null when the callback delivered null.
            return new TransformPreparedImages()
            {
                ForegroundImageLayer = layerBackground,
                ForegroundImage = miplResult?.Foreground,
                BackgroundImage = miplResult?.Background,
            };
        }

        private ImageProcessorSettingsWrapper GetTransformImageProcessorSettings(System.Drawing.Size size)
        {
            ImageResizing resizeEngine = new ImageResizing();
            var maxSide = 1700;
            // When either side exceeds 1700 the processing size comes from
            // GetFitToScreenImageSize, otherwise it is the full size. Example: 2000x1000 is
            // resized, 1600x1200 is kept.
            var scaledWidth = size.Width > maxSide || size.Height > maxSide ? resizeEngine.GetFitToScreenImageSize(size) : size;

            return new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = new Rectangle(Point.Empty, size),
                ProcessingSize = scaledWidth,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = false,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false,
            };
        }

        /// <summary>
        /// The model matrix is updated and the matrix is converted to AffineTransformWrapper, which
        /// carries the two flags into the operation.
        /// </summary>
        public void SetTransformMatrixBase(uint layerID, System.Windows.Media.Matrix matrix, bool transformFromDoc, bool appendCropTransform)
        {
            Layer layer = _layers.First(l => l.ID == layerID);
            if(layer != null)
            {
                layer.TransformMatrix = matrix;
                layer.ChangeState();
            }
            
            AffineTransformWrapper transformMIPL = matrix;
            transformMIPL.DocumentTransform = transformFromDoc;
            transformMIPL.AppendCropTransform = appendCropTransform;
            Enqueue(new SetTransformMatrixOperation(layerID, transformMIPL));
        }

        /// <summary>
        /// Starts at Identity and blocks until the main pipeline's callback replaces it, which may
        /// set it to null.
        /// </summary>
        public Matrix? GetTransformMatrixBase(uint layerID, bool matrixForDoc)
        {
            var matrixWait = new ManualResetEventSlim();
            Matrix? affineTransform = Matrix.Identity;

            EnqueueOperationForMainWithoutRender(new GetTransformMatrixOperation(layerID, matrixForDoc, (affineTransformMatrix) =>
            {
                affineTransform = affineTransformMatrix;
                matrixWait.Set();
            }), true);

            matrixWait.Wait();

            return affineTransform;
        }

        /// <summary>
        /// Uses the last Standart image layer in the list; null when none exists or it has no image
        /// source.
        /// </summary>
        protected TemperatureTintData GetTemperatureTintBase(Point pixelPosition)
        {
            var taget = _layers.LastOrDefault(l => (l.LayerType == LayerTypeEnum.ImageLayer && l.LayerEnabled == LayerEnabledEnum.Standart));
            return taget?.ImageSource?.GetTemperatureTintForImagePoint(pixelPosition);
        }

        /// <summary>
        /// Same layer choice as the pixel-position overload, but computes from a given pixel value.
        /// </summary>
        protected TemperatureTintData GetTemperatureTintBase(PixelRGBFloat pixel)
        {
            var taget = _layers.LastOrDefault(l => (l.LayerType == LayerTypeEnum.ImageLayer && l.LayerEnabled == LayerEnabledEnum.Standart));
            return taget?.ImageSource?.GetTemperatureTintForImagePixel(pixel);
        }

        /// <summary>
        /// Parameters are grouped by EffectName and each group becomes one effect with one new ID.
        /// Example: three parameters, two sharing one effect name, give two IDs, two
        /// AddEffectOperations and three returned DTOs.
        /// </summary>
        private List<IEffectDTO> CreateFilterEffectsList(ILayer layer, uint parentID, List<EffectDTO> infoEffectDTO)
        {
            var getlist = new List<IEffectDTO>();
            IEnumerable<IGrouping<string, EffectDTO>> groupingList = infoEffectDTO.GroupBy(p => p.EffectName, x => x);
            foreach (IGrouping<String, EffectDTO> item in groupingList)
            {
                var effectId = _numberGenerator.GetNextID();
                List<EffectDTO> effectDTO = new List<EffectDTO>();
                foreach (var effect in item)
                {
                    var effectDTOclone = CreateEffectDTO(layer, parentID, effectId, effect);
                    effectDTO.Add(effectDTOclone);
                }
                CreateEffectInMipl(((Layer)layer).ImageSource, parentID, effectId, item.Key, effectDTO);
                getlist.AddRange(effectDTO);

            }
            return getlist;
        }

        /// <summary>
        /// Clones the template so catalogue entries are never changed, then binds the clone to this
        /// layer, filter and effect ID.
        /// </summary>
        private EffectDTO CreateEffectDTO(ILayer layer, uint parentID, uint effectID, IEffectDTO effect)
        {
            var effectDTOclone = (EffectDTO)effect.Clone();
            effectDTOclone.EffectID = effectID;
            effectDTOclone.LayerID = layer.ID;
            effectDTOclone.FilterID = parentID;

            CheckEffectDefault(layer, effectDTOclone);

            effectDTOclone.ChangeState();
            return effectDTOclone;
        }

        /// <summary>
        /// Only raw image layers get image-specific defaults; the value from the image is converted
        /// for non-linear parameters, and Value is reset to the new default.
        /// </summary>
        private void CheckEffectDefault(ILayer layer, EffectDTO effect)
        {
            if (!layer.IsRaw || layer.LayerType != LayerTypeEnum.ImageLayer)
            {
                return;
            }

            var value = ((Layer)layer).ImageSource.GetImageSpecificDefaultParameter(effect.EffectName, effect.ParamName);

            if (effect.IsNonLinearForRaw)
            {
                effect.Default = effect.ConverterToModel((float)value, effect);
            }
            else
            {
                effect.Default = (float)value;
            }
            effect.Value = effect.Default;
        }

        /// <summary>
        /// Overload for building from existing filter DTOs such as workspace templates or history.
        /// The add operation is enqueued before the effects and subfilters, so the parent exists in
        /// processing before its children are added; a history filter supplies the ID.
        /// </summary>
        private FilterDTO CreateNewFilterBase(ILayer layer, uint parentID, string name, Common.Infrastructure.Enums.Filters filterType, List<EffectDTO> effectsDTO, List<IFilterDTO> subFilters, IFilterDTO historyFilter, bool isFirstChild = false)
        {
            uint filterID;
            if (historyFilter != null)
            {
                filterID = historyFilter.ID;
            }
            else
            {
                filterID = _numberGenerator.GetNextID();
            }

            FilterDTO filterDTO = new FilterDTO(filterType, name, filterID, parentID, false);
            Enqueue(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            List<IFilterDTO> historySubFilter = null;
            if (historyFilter != null)
            {
                historySubFilter = historyFilter.SubFilters;
            }

            filterDTO.Effects = CreateFilterEffectsList(layer, filterID, effectsDTO);
            filterDTO.SubFilters = CreateSubFilters(layer, filterDTO.ID, subFilters, historySubFilter);

            return filterDTO;
        }


        /// <summary>
        /// Overload for building from catalogue descriptions; it also sets the hidden flag and
        /// otherwise follows the same order as the DTO overload.
        /// </summary>
        private FilterDTO CreateNewFilterBase(ILayer layer, uint parentID, string name, Common.Infrastructure.Enums.Filters filterType, List<EffectDTO> effectsDTO, List<AdjustmentLayerInfo> subFilters, IFilterDTO historyFilter, bool isFirstChild = false, bool isHidden = false)
        {
            uint filterID;
            if (historyFilter != null)
            {
                filterID = historyFilter.ID;
            }
            else
            {
                filterID = _numberGenerator.GetNextID();
            }

            FilterDTO filterDTO = new FilterDTO(filterType, name, filterID, parentID, isHidden);
            Enqueue(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            List<IFilterDTO> historySubFilter = null;
            if (historyFilter != null)
            {
                historySubFilter = historyFilter.SubFilters;
            }

            filterDTO.Effects = CreateFilterEffectsList(layer, filterID, effectsDTO);
            filterDTO.SubFilters = CreateSubFilters(layer, filterDTO.ID, subFilters, historySubFilter);

            return filterDTO;
        }

        /// <summary>
        /// Resets the filter, then its subfilters, then reapplies the layer's stored develop flags
        /// before marking states.
        /// </summary>
        private void ResetFilter(ILayer layer, FilterDTO filterDTO)
        {
            ResetFilterData(filterDTO);
            ResetSubFilters(filterDTO.SubFilters);
            SetDevelopParameters(layer, filterDTO);
            ChangeStatesIfFilterChanged(layer, filterDTO.ID);
        }

        private bool IsFirstAdjustmentLayer(Layer layer)
        {
            // True only for the layer at index 1.
            return layer == _layers[1];
        }

        /// <summary>
        /// Copies a source filter's properties, effects and subfilters into an existing filter; a
        /// null destination does nothing.
        /// </summary>
        private void InternalSetFilterValues(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            if (filterDestination == null)
            {
                return;
            }

            // A missing source resets the destination, except for lens correction, which is left
            // as it is.
            if (filterSource == null)
            {
                if (filterDestination.FilterType == Infrastructure.Enums.Filters.LensCorrection)
                {
                    return;
                }

                ResetFilterBase(filterDestination.ParentLayerID, filterDestination.ID);
            }
            else
            {
                InternalSetFilterProperties(layerID, filterSource, filterDestination);

                foreach (var effect in filterSource.Effects)
                {
                    IEffectDTO destinationEffect = null;

                    // For the PS4 application ID effects are matched by both parameter and effect
                    // name; otherwise only the first effect with the same parameter name is used.
                    if (Infrastructure.Logics.ApplicationHelper.Instance.ApplicationID == Infrastructure.Enums.ApplicationIDEnum.PS4)
                    {
                        destinationEffect = filterDestination.Effects.FirstOrDefault(x => (x.ParamName == effect.ParamName) && (x.EffectName == effect.EffectName));
                    }
                    else
                    {
                        destinationEffect = filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                    }

                    if (destinationEffect != null)
                    {
                        InternalSetEffect(effect, destinationEffect);
                    }
                }

                (filterDestination as FilterDTO).ChangeState();
                // Subfilters are matched by filter type and copied recursively; a null destination
                // match is skipped by the null check at the top of the next call.
                if (filterSource.SubFilters != null && filterDestination.SubFilters != null)
                {
                    for (int i = 0; i < filterSource.SubFilters.Count; ++i)
                    {
                        IFilterDTO subFilterDestination = filterDestination.SubFilters.FirstOrDefault(x => x.FilterType == filterSource.SubFilters[i].FilterType);
                        InternalSetFilterValues(layerID, filterSource.SubFilters[i], subFilterDestination);
                    }
                }
            }
        }

        /// <summary>
        /// Hidden flag and enabled state go to the model only; mask, opacity and blend mode go
        /// through methods that also enqueue, and opacity and blend are sent only when they differ.
        /// </summary>
        private void InternalSetFilterProperties(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            (filterDestination as FilterDTO).SetIsHiddenFilter(filterSource.IsHidden);
            (filterDestination as FilterDTO).LayerEnabled = filterSource.LayerEnabled;
            if (filterSource.Mask != null)
            {
                SetMaskBase(filterDestination, filterSource.Mask);
            }

            if (filterSource.Opacity != filterDestination.Opacity)
            {
                SetFilterOpacityBase(layerID, filterDestination.ID, filterSource.Opacity);
            }

            if (filterSource.BlendMode != filterDestination.BlendMode)
            {
                SetFilterBlendModeBase(layerID, filterDestination.ID, filterSource.BlendMode);
            }
        }

        /// <summary>
        /// Copies RawDevelopment values only when both filters are RawDevelopment and both have
        /// subfilters.
        /// </summary>
        private void InternalSetDevelopFilterValues(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            if (filterDestination == null || filterSource == null)
            {
                return;
            }

            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }

            if (filterSource.FilterType != Infrastructure.Enums.Filters.RawDevelopment || filterSource.FilterType != filterDestination.FilterType)
            {
                return;
            }

            InternalSetFilterProperties(layerID, filterSource, filterDestination);

            // Effects are flattened across subfilters on both sides and matched by parameter name
            // alone, so the first destination effect with that name receives the value.
            var listSourceEffects = new List<IEffectDTO>();
            filterSource.SubFilters.ForEach((x) =>
            {
                listSourceEffects.AddRange(x.Effects);
            });

            var listDestinationEffects = new List<IEffectDTO>();
            filterDestination.SubFilters.ForEach((x) =>
            {
                listDestinationEffects.AddRange(x.Effects);
            });

            foreach (var effect in listSourceEffects)
            {
                var destinationEffect = listDestinationEffects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                if (destinationEffect != null)
                {
                    InternalSetEffect(effect, destinationEffect);
                }
            }

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            // Reapplies the layer's stored develop flags so the copied values do not override
            // them.
            SetDevelopParameters(layer, filterDestination);
        }

        private void InternalSetEffect(IEffectDTO effectSource, IEffectDTO effectDestination)
        {
            if (effectDestination == null || effectSource == null)
            {
                return;
            }

            // Effects where neither side differs from its default state are skipped, so unchanged
            // values send no operations.
            var isEffectSourceChanged = (effectSource as EffectDTO).IsEffectChanged();
            var isEffectDestinationChanged = (effectDestination as EffectDTO).IsEffectChanged();

            if (!isEffectSourceChanged && !isEffectDestinationChanged)
            {
                return;
            }

            // Info is set first, then optional data (skipped when null), then the value, and each
            // of the last two is enqueued.
            InternalSetParameterOptionalDataInfo(effectDestination, effectSource.OptionalDataInfo);
            InternalSetParameterOptionalData(effectDestination, effectSource.OptionalData);
            InternalSetEffectParameter(effectDestination, effectSource.Value);
            effectDestination.ChangeState();
        }

        /// <summary>
        /// Resolves a stored effect from an effect's layer and filter IDs, matched by parameter and
        /// effect name.
        /// </summary>
        private IEffectDTO GetEffectDTO(IEffectDTO effectSource)
        {
            uint layerID = (effectSource as EffectDTO).LayerID;
            uint filterID = (effectSource as EffectDTO).FilterID;
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            return filter.Effects.Find(y => y.ParamName == effectSource.ParamName && y.EffectName == effectSource.EffectName);
        }

        /// <summary>
        /// Uses the first subfilter effect with this parameter name; nothing happens when none
        /// exists.
        /// </summary>
        internal void SetDevelopParameterValue(ILayer layer, IFilterDTO developFilter, string paramName, double value)
        {
            IEffectDTO developFilterEffect = null;

            foreach (var filter in developFilter.SubFilters)
            {
                developFilterEffect = filter.Effects.FirstOrDefault(y => y.ParamName == paramName);
                if (developFilterEffect != null)
                {
                    break;
                }
            }

            if (developFilterEffect == null)
            {
                return;
            }

            // Three parameters are also recorded on the layer so later resets and filter creation
            // can reapply them.
            switch (paramName)
            {
                case "DefringeOn":
                    layer.DevelopParameters.Defringe = value;
                    break;
                case "AutoLensCorrectionOn":
                    layer.DevelopParameters.FixLensDistortion = value;
                    break;
                case "ChromaticAberrationOn":
                    layer.DevelopParameters.RemoveChromaticAberration = value;
                    break;
            }

            (developFilterEffect as EffectDTO).Value = value;
            IEffectMIPL effect = (IEffectMIPL)developFilterEffect;
            // Sent with clearCache set.
            SetEffectParameter(effect.FilterID, effect.EffectID, paramName, (float)value, true);
        }

        /// <summary>
        /// Stores the value, then sends the IEffectMIPL view's converted value, so the processing
        /// value may differ from the stored one.
        /// </summary>
        private IEffectDTO InternalSetEffectParameter(IEffectDTO effectDTO, double value, bool clearCache = false)
        {
            (effectDTO as EffectDTO).Value = value;
            IEffectMIPL effect = (IEffectMIPL)effectDTO;
            SetEffectParameter(effect.FilterID, effect.EffectID, effect.ParamName, effect.GetValue(), clearCache);
            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalData(IEffectDTO effectDTO, object optionalData)
        {
            // Null data leaves the effect unchanged and returns null.
            if (optionalData == null)
            {
                return null;
            }

            var data = CacheOptionalData(effectDTO, optionalData);
            (effectDTO as EffectDTO).OptionalData = data;
            IEffectMIPL effect = (IEffectMIPL)effectDTO;
            SetParameterOptinalData(effect.FilterID, effect.EffectID, effect.ParamName, effect.OptionalData);
            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalDataInfo(IEffectDTO effectDTO, object optionalDataInfo)
        {
            (effectDTO as EffectDTO).OptionalDataInfo = optionalDataInfo;
            return effectDTO;
        }

        /// <summary>
        /// Standart layers above the current layer become ReadOnly, ReadOnly layers at or below it
        /// become Standart; returns whether the state changed.
        /// </summary>
        private bool CheckLayerEnabled(Layer layer, int indexCurrentLayer)
        {
            var indexLayer = _layers.IndexOf(layer);
            switch (layer.LayerEnabled)
            {
                case LayerEnabledEnum.Standart:
                    {
                        if (indexCurrentLayer < indexLayer)
                        {
                            return ChangeLayerEnabled(layer, LayerEnabledEnum.ReadOnly);
                        }

                        break;
                    }
                case LayerEnabledEnum.ReadOnly:
                    {
                        if (indexCurrentLayer >= indexLayer)
                        {
                            return ChangeLayerEnabled(layer, LayerEnabledEnum.Standart);
                        }
                  
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Iterates a snapshot so the list may change during resets.
        /// </summary>
        private void ResetFilterGroup(Layer layer)
        {
            var filters = layer.FiltersGroup.Filters.ToList();
            foreach (var filter in filters)
            {
                ResetFilter(layer, filter as FilterDTO);
            }

            layer.ChangeState();
        }

        /// <summary>
        /// An operation is sent only when the on/off meaning changes, while the model state is
        /// updated whenever the enum value differs.
        /// </summary>
        private bool ChangeLayerEnabled(Layer layer, LayerEnabledEnum layerEnabled)
        {
            bool oldIsTurnOn = LayerEnableEnumConverter.ConvertToBool(layer.LayerEnabled);
            bool newIsTurnOn = LayerEnableEnumConverter.ConvertToBool(layerEnabled);

            if (oldIsTurnOn != newIsTurnOn)
            {
                Enqueue(new SetLayerEnableOperation(layer.ID, newIsTurnOn));
            }

            if (layer.LayerEnabled != layerEnabled)
            {
                layer.LayerEnabled = layerEnabled;
                return true;
            }

            return false;
        }

        /// <summary>
        /// LUT files are copied into the cache and get a 200x200 preview registered under the
        /// filter ID; denoise files are only cached; other kinds are copied by type.
        /// </summary>
        private object CacheOptionalData(IEffectDTO effect, object optionalData)
        {
            OptionalDataTypes optionalDataType = effect.OptionalDataType;
            string cachePath;

            switch (optionalDataType)
            {
                case OptionalDataTypes.LUTFile:
                {
                    cachePath = _cacheManager.AddImageFileToCache(optionalData as string);
                    BitmapSource preview = LoadigPreview(cachePath);
                    if (preview != null)
                    {
                        _cacheManager.AddPreviewToFiltersPreviewCollection((effect as IEffectMIPL).FilterID,
                            cachePath, optionalData as string, preview);
                    }

                    return cachePath;
                }
                case OptionalDataTypes.DenoiseFile:
                {
                    cachePath = _cacheManager.AddImageFileToCache(optionalData as string);
                    return cachePath;
                }

                default:
                    return CopyOptionalData.Copy(optionalData, effect.OptionalDataType);
            }
        }

        /// <summary>
        /// Loads the image at the given path into a preview of the given size.
        /// </summary>
        private BitmapSource LoadigPreview(string imagePath)
        {
            var sizePreview = new Size(200, 200);
            PreviewLoader previewLoader = new PreviewLoader();
            return previewLoader.LoadImage(imagePath, sizePreview, true);
        }

        private void CreateEffectInMipl(MiplImage image, uint filterID, uint effectID, string effectIdentifier, IEnumerable<EffectDTO> parameters)
        {
            Enqueue(new AddEffectOperation(image, filterID, effectID, effectIdentifier, parameters));
        }

        private void SetFillMaskWith(uint filterID, float value)
        {
            Enqueue(new CreateMaskWithSizeOperation(filterID, value));
        }
        
        /// <summary>
        /// The layer check only guards against unknown layers; the parameter goes to the zoom
        /// pipeline with a zoom render request.
        /// </summary>
        private void SetEffectParameterForDodgeBurn(uint layerID, uint filterID, uint effectID, string parameterName, float newValue)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueueOperationOnlyForZoom(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue));
        }

        /// <summary>
        /// Through Enqueue, so the change renders unless batched.
        /// </summary>
        private void SetEffectParameter(uint filterID, uint effectID, string parameterName, float newValue, bool clearCache = false)
        {
            Enqueue(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache));
 
        }

        /// <summary>
        /// Low pipeline only, with a low render.
        /// </summary>
        private void SetPreviewEffectParameter(uint filterID, uint effectID, string parameterName, float newValue)
        {
            EnqueuePreview(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue));
        }

        /// <summary>
        /// Zoom pipeline only, so no low-resolution render is made.
        /// </summary>
        private void SetPreviewEffectParameterWithoutLowRes(uint filterID, uint effectID, string parameterName, float newValue)
        {
            EnqueueOperationOnlyForZoom(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue));
        }

        private void SetParameterOptinalData(uint filterID, uint effectID, string parameterName, object optionalData)
        {
            Enqueue(new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }
        
        private void SetPreviewParameterOptinalData(uint filterID, uint effectID, string parameterName, object optionalData)
        {
            EnqueuePreview(new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }

        /// <summary>
        /// The model is reset first so the blend mode and opacity sent next are the reset values;
        /// the reset operation follows them.
        /// </summary>
        private void ResetFilterData(FilterDTO filter)
        {
            filter.Reset();
            Enqueue(new SetBlendModeOperation(filter.ID, filter.BlendMode));
            Enqueue(new SetLayerOpacityOperation(filter.ID, filter.Opacity));
            Enqueue(new ResetFilterOperation(filter.ID));
        }
        
        /// <summary>
        /// Depth first: children are reset before their parent. Black image subfilters also lose
        /// their mask in processing and are marked as having a changed mask.
        /// </summary>
        private void ResetSubFilters(List<IFilterDTO> subFilterList)
        {
            if (subFilterList == null)
            {
                return;
            }

            subFilterList.ForEach((x) =>
            {
                ResetSubFilters(x.SubFilters);
                ResetFilterData(x as FilterDTO);
                if (x.FilterType == Infrastructure.Enums.Filters.RawDevelopmentBlackImage)
                {
                    Enqueue(new SetMaskOperation(x.ID, null));
                    (x as FilterDTO).ChangeMaskState();
                }
            });
        }

        /// <summary>
        /// Returns an existing top-level lens correction filter, or adds one as the first, visible
        /// filter when isCreate is set.
        /// </summary>
        private IFilterDTO GetLensCorrection(Layer layer, bool isCreate = false)
        {
            if (layer == null)
            {
                return null;
            }

            var filterSource = layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.LensCorrection);
            if (filterSource != null)
            {
                return filterSource;
            }
            
            var developFilter = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Infrastructure.Enums.Filters.LensCorrection));
            if (developFilter == null)
            {
                return null;
            }

            if (isCreate)
            {
                return AddFilter(layer, developFilter, null, true);
            }

            return null;
        }
        
        /// <summary>
        /// First top-level SunIllumination filter of the layer, or null.
        /// </summary>
        private IFilterDTO GetSunLightRays(Layer layer)
        {
            if (layer == null)
            {
                return null;
            }

            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Infrastructure.Enums.Filters.SunIllumination);
        }

        /// <summary>
        /// Shared path for catalogue filters added from this file; unlike AddFilterBase it does not
        /// check for an existing RawDevelopment filter and always reapplies develop flags.
        /// </summary>
        private IFilterDTO AddFilter(ILayer layer, AdjustmentLayerInfo filterInfo, IFilterDTO historyFilter, bool isFirstChild, bool isHidden = false)
        {
            if (filterInfo == null)
            {
                return null;
            }

            Filters filterType = FilterNamesCollection.ToFilterNamesEnum(filterInfo.Identifier);
            List<EffectDTO> effectsDTO = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);
            string name = filterInfo.Name;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }
            FilterDTO filter = CreateNewFilterBase(layer, layer.ID, name, filterType, effectsDTO, filterInfo.Child, historyFilter, isFirstChild, isHidden);
            
            if (isFirstChild)
            {
                layer.FiltersGroup.Filters.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Filters.Add(filter);
            }

            SetDevelopParameters(layer, filter);
            (layer as Layer).ChangeState();
            return filter;
        }

        /// <summary>
        /// Acts only on RawDevelopment filters once the image is in a valid initial state; pushes
        /// the layer's three stored flags into the filter.
        /// </summary>
        private void SetDevelopParameters(ILayer layer, IFilterDTO filter)
        {
            if (filter.FilterType != Infrastructure.Enums.Filters.RawDevelopment || !_imageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                return;
            }

            SetDevelopParameterValue(layer, filter, "AutoLensCorrectionOn", layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(layer, filter, "ChromaticAberrationOn", layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(layer, filter, "DefringeOn", layer.DevelopParameters.Defringe);
        }

        /// <summary>
        /// A history list replaces the template list, and its entries at the same index supply ID
        /// and name. Null when neither list is given.
        /// </summary>
        private List<IFilterDTO> CreateSubFilters(ILayer layer, uint parentID, List<IFilterDTO> subFilters, List<IFilterDTO> historySubFilter)
        {
            var resultSubFilters = subFilters;
            if (historySubFilter != null)
            {
                resultSubFilters = historySubFilter;
            }

            if (resultSubFilters == null)
            {
                return null;
            }

            var filterList = new List<IFilterDTO>();
            for (int i = 0; i < resultSubFilters.Count; ++i)
            {
                IFilterDTO filterDTO = null;
                var name = resultSubFilters[i].Name;
                if (historySubFilter != null)
                {
                    filterDTO = historySubFilter[i];
                    name = historySubFilter[i].Name;
                }

                filterList.Add(CreateNewFilterBase(layer, parentID, name, resultSubFilters[i].FilterType, resultSubFilters[i].Effects.Cast<EffectDTO>().ToList(), resultSubFilters[i].SubFilters, filterDTO));
            }

            return filterList;
        }

        /// <summary>
        /// Returns the existing RawDevelopment filter, made visible, when the new filter is
        /// RawDevelopment; null otherwise.
        /// </summary>
        private IFilterDTO CheckDevelopmentAdjustmentLayer(Infrastructure.Enums.Filters filterType, ILayer layer)
        {
            if (filterType != Infrastructure.Enums.Filters.RawDevelopment)
            {
                return null;
            }

            IFilterDTO developFilter = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == Infrastructure.Enums.Filters.RawDevelopment);
            if (developFilter == null)
            {
                return null;
            }

            (developFilter as FilterDTO).SetIsHiddenFilter(false);
            (developFilter as FilterDTO).ChangeState();
            (layer as Layer).ChangeState();
            return developFilter;
        }

        /// <summary>
        /// Image-layer RawDevelopment filters are hidden and reset instead of removed; returns
        /// false for anything else so the caller removes it normally.
        /// </summary>
        private bool TryRemoveDevelopAdjustmentLayer(ILayer layer, IFilterDTO filter)
        {
            if (filter.FilterType != Infrastructure.Enums.Filters.RawDevelopment)
            {
                return false;
            }

            if (layer.LayerType == LayerTypeEnum.AdjustmentLayer)
            {
                return false;
            }

            (filter as FilterDTO).SetIsHiddenFilter(true);
            ResetFilter(layer, filter as FilterDTO);

            return true;
        }

        private bool IsFilterCanAddInFirstPosition(Common.Infrastructure.Enums.Filters filterType)
        {
            if (filterType == Infrastructure.Enums.Filters.RawDevelopment)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds subfilters from catalogue descriptions; raw layers use raw names, and history
        /// entries supply IDs at matching indexes.
        /// </summary>
        private List<IFilterDTO> CreateSubFilters(ILayer layer, uint parentID, List<AdjustmentLayerInfo> subFilters, List<IFilterDTO> historySubFilter)
        {
            if (subFilters == null)
            {
                return null;
            }

            var filterList = new List<IFilterDTO>();
            for (int i = 0; i < subFilters.Count; ++i)
            {
                IFilterDTO filterDTO = null;
                if (historySubFilter != null)
                {
                    filterDTO = historySubFilter[i];
                }

                var name = subFilters[i].Name;
                if (layer.IsRaw && !string.IsNullOrEmpty(subFilters[i].NameRaw))
                {
                    name = subFilters[i].NameRaw;
                }

                filterList.Add(CreateNewFilterBase(layer, parentID, name, subFilters[i].FilterType, subFilters[i].GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList(), subFilters[i].Child, filterDTO, false, false));
            }

            return filterList;
        }

        /// <summary>
        /// Preview-only updates refresh only the displayed mask image; a full update also stores
        /// the compressed mask and marks state changes.
        /// </summary>
        internal BitmapSource LayerMaskUpdateBase(ILayer layerUpdate, bool isUpdateOnlyPreview)
        {
            if (layerUpdate == null)
            {
                return null;
            }

            var layer = layerUpdate as Layer;
            var maskUpdateModel = new MaskUpdateModel(_processingManager, isUpdateOnlyPreview);
            maskUpdateModel.MaskUpdate(layer.ID);
            layer.ImageMask = maskUpdateModel.ImageMask;
            if (isUpdateOnlyPreview == false)
            {
                layer.Mask = maskUpdateModel.CompressedMask;
                layer.ChangeMaskState();
                layer.ChangeState();
            }

            return maskUpdateModel.ImageMask;
        }

        /// <summary>
        /// Null for an unknown layer; otherwise the parameters reported by the processing manager
        /// for the layer's mask.
        /// </summary>
        internal MiplMaskEmptyParameters GetMaskEmptyParametersBase(uint layerID)
        {
            var layer = GetLayer(layerID);
            if (layer == null)
            {
                return null;
            }
            var maskGetIsEmpty = new GetEmptyMaskModel(_processingManager);
            maskGetIsEmpty.MaskGetIsEmpty(layer.ID);

            return maskGetIsEmpty.MaskEmptyParameters;
        }

        /// <summary>
        /// Applies the refreshed mask to the first layer whose tree holds this filter; null when no
        /// layer holds it.
        /// </summary>
        internal BitmapSource FilterMaskUpdateBase(IFilterDTO filterUpdate, bool isUpdateOnlyPreview)
        {
            if (filterUpdate == null)
            {
                return null;
            }

            var maskUpdateModel = new MaskUpdateModel(_processingManager, isUpdateOnlyPreview);
            maskUpdateModel.MaskUpdate(filterUpdate.ID);
            foreach (var layer in _layers)
            {
                var filter = GetFilterByID(layer.ID, filterUpdate.ID);
                if (filter != null)
                {
                    (filter as FilterDTO).ImageMask = maskUpdateModel.ImageMask;
                    if(isUpdateOnlyPreview == false)
                    {
                        ChangeStatesIfFilterChanged(layer.ID, filterUpdate.ID);
                        (filter as FilterDTO).Mask = maskUpdateModel.CompressedMask;
                        (filter as FilterDTO).ChangeMaskState();
                    }
                   

                    return maskUpdateModel.ImageMask;
                }
            }

            return null;
        }

        /// <summary>
        /// Resets the batch depth and layer list and clears the number generator's cache.
        /// </summary>
        private void Init()
        {
            _countdownEvent = new CountdownEvent(2);

            _countBatchUpdateMode = 0;
            _layers = new List<Layer>();
            _currentLayer = null;
            _numberGenerator.ClearCache();
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        /// <summary>
        /// Checks top-level filters first, then searches the whole tree depth first.
        /// </summary>
        protected IFilterDTO GetFilterByID(uint layerID, uint filterID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filter = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if(filter != null)
            {
                return filter;
            }

            return GetFilterByID(filterID, layer.FiltersGroup.Filters.ToList());
        }

        /// <summary>
        /// Depth-first search: each filter is checked before its subfilters, and the first match is
        /// returned.
        /// </summary>
        private IFilterDTO GetFilterByID(uint filterID, List<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; ++i)
            {
                if (filtersList[i].ID == filterID)
                {
                    return filtersList[i];
                }

                IFilterDTO filter = GetFilterByID(filterID, filtersList[i].SubFilters);
                if (filter != null)
                {
                    return filter;
                }
            }

            return null;
        }

        private void ChangeStatesIfFilterChanged(uint layerID, uint filterID)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ChangeStatesIfFilterChanged(layer, filterID);
        }

        /// <summary>
        /// Marks the layer, then either the top-level filter or, for a nested filter, the filter
        /// and each ancestor above it.
        /// </summary>
        private void ChangeStatesIfFilterChanged(ILayer layer, uint filterID)
        {
            (layer as Layer).ChangeState();
            var filter = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if(filter != null)
            {
                (filter as FilterDTO).ChangeState();
            }
            else
            {
                GetChangeStateFilterByID(filterID, layer.FiltersGroup.Filters.ToList());
            }
        }

        /// <summary>
        /// Marks the matched filter and, while returning up the recursion, each ancestor that
        /// contains it.
        /// </summary>
        private IFilterDTO GetChangeStateFilterByID(uint filterID, List<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; ++i)
            {
                if (filtersList[i].ID == filterID)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return filtersList[i];
                }

                IFilterDTO filter = GetChangeStateFilterByID(filterID, filtersList[i].SubFilters);
                if (filter != null)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return filter;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Marks every layer from the given index to the end.
        /// </summary>
        private void ChangeLayersStateAfterPos(int layerPos)
        {
            for (int i = layerPos; i < _layers.Count; ++i)
            {
                _layers[i].ChangeState();
            }
        }
        
        /// <summary>
        /// Marks indexes from the lower to the higher position, excluding the higher. Example:
        /// positions 3 and 1 mark indexes 1 and 2.
        /// </summary>
        private void ChangeLayersStateRange(int oldPos, int newPos)
        {
            int minPos = oldPos;
            int maxPos = newPos;
            if (minPos > maxPos)
            {
                minPos = newPos;
                maxPos = oldPos;
            }
            
            for (int i = minPos; i < maxPos; ++i)
            {
                _layers[i].ChangeState();
            }
        }
        
        /// <summary>
        /// Marks every filter from the given index to the end of the layer's top-level list.
        /// </summary>
        private void ChangeFiltersStateAfterPos(ILayer layer, int filterPos)
        {
            for (int i = filterPos; i < layer.FiltersGroup.Filters.Count; ++i)
            {
                  (layer.FiltersGroup.Filters[i] as FilterDTO).ChangeState();
            }
        }
        
        /// <summary>
        /// Same half-open range rule as ChangeLayersStateRange, applied to the layer's top-level
        /// filters.
        /// </summary>
        private void ChangeFiltersStateRange(ILayer layer, int oldPos, int newPos)
        {
            int minPos = oldPos;
            int maxPos = newPos;
            if (minPos > maxPos)
            {
                minPos = newPos;
                maxPos = oldPos;
            }
            
            for (int i = minPos; i < maxPos; ++i)
            {
                (layer.FiltersGroup.Filters[i] as FilterDTO).ChangeState();
            }
        }

        /// <summary>
        /// Returns the index below the layer, or 0 for the first layer or a null layer.
        /// </summary>
        private int GetPosPreviosLayer(Layer layer)
        {
            if (layer == null)
            {
                return 0;
            }

            var posCurrentLayer = _layers.IndexOf(layer);
            if (posCurrentLayer > 0)
            {
                return posCurrentLayer - 1;
            }
            
            return 0;
        }

        private void RaiseLayerPreviewOperationRequested(ProcessingOperation operation, bool doRender = true)
        {
            EnqueuePreviewLayerOperation(operation, doRender);
        }

        private void RaiseLayerOperationRequested(ProcessingOperation operation)
        {
            EnqueueLayerOperation(operation);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerOperationRequested(operations);
        }

        private void RaiseLayerLowBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerLowOperationRequested(operations);
        }

        private void RaiseLayerBatchOperationRequestedWaitRender(IEnumerable<ProcessingOperation> operations)
        {
            LayerOperationsWaitRender(operations);
        }

        /// <summary>
        /// Bypasses batching, so previews reach the low pipeline at once even inside BeginUpdate.
        /// </summary>
        private void EnqueuePreview(ProcessingOperation operation, bool doRender = true)
        {
            RaiseLayerPreviewOperationRequested(operation, doRender);
        }

        /// <summary>
        /// Inside a batch the operation waits in the queue; outside, it goes to all pipelines with
        /// a render request.
        /// </summary>
        private void Enqueue(ProcessingOperation operation)
        {
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
                return;
            }
            
            RaiseLayerOperationRequested(operation);
        }

        /// <summary>
        /// Inside a batch this is identical to Enqueue, so the batch flush still renders.
        /// </summary>
        private void EnqueueWithoutRender(ProcessingOperation operation)
        {
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
                return;
            }
            
            EnqueueLayerOperation(operation, false);
        }

        /// <summary>
        /// The low render uses settings built from the current image state.
        /// </summary>
        private void EnqueuePreviewLayerOperation(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationLow(operation);
            if (doRender)
            {
                var lowRenderSettings = _layersSettingsHelper.CreateRenderSettingForLow(_imageStorage.ImageState);
                _processingManager.AddRenderOperationLow(lowRenderSettings);
            }
        }

        /// <summary>
        /// Sends only to the main pipeline and requests no render; the second argument is not used.
        /// </summary>
        private void EnqueueOperationForMainWithoutRender(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationMain(operation);
        }

        private void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            _processingManager.EnqueueOperationCloneAndStamp(operation);
        }

        /// <summary>
        /// Each pipeline gets its own copy of the zoom processor, and only the fit-to-screen
        /// pipeline is asked to render.
        /// </summary>
        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            var op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(op);
            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(op);

            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(op);

            var fitSetting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.SelectionRemoveFitToScreen, _imageStorage.ImageState.GetImageSize());
            _processingManager.AddRenderOperationFitToScreen(fitSetting);
        }

        /// <summary>
        /// A zoom render is requested only when doRender is set and the helper allows zoom
        /// processing.
        /// </summary>
        private void EnqueueOperationOnlyForZoom(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationZoom(operation);
            
            if (!doRender)
            {
                return;
            }
            
            var zoomSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            if(_layersSettingsHelper.IsCanProcessingZoom(_imageStorage.ImageState))
            {
                _processingManager.AddRenderOperationZoom(zoomSetting);
            }
        }

        /// <summary>
        /// The operation reaches the main, fit-to-screen and low pipelines, then the zoom pipeline,
        /// before any render is requested.
        /// </summary>
        private void EnqueueLayerOperation(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationMainFitToScreenLow(operation);
            _processingManager.EnqueueOperationZoom(operation);

            if (!doRender)
            {
                return;
            }
            
            AddRenderFitToScreenZoom();
        }

        public void BatchLayerOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsMainFitToScreenLow(operations);
            _processingManager.EnqueueOperationsZoom(operations);
            AddRenderFitToScreenZoom();
        }

        public void BatchLayerLowOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsLow(operations);
            var lowRenderSettings = _layersSettingsHelper.CreateRenderSettingForLow(_imageStorage.ImageState);
            _processingManager.AddRenderOperationLow(lowRenderSettings);
        }

        /// <summary>
        /// Blocks the caller until the pause operation has run on both the fit-to-screen and zoom
        /// pipelines, which happens after the render requested here.
        /// </summary>
        public void LayerOperationsWaitRender(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsMainFitToScreenLow(operations);
            _processingManager.EnqueueOperationsZoom(operations);

            var fitSetting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.Full, _imageStorage.ImageState.GetImageSize());
            var zoomSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(fitSetting, zoomSetting);

            _countdownEvent.Reset();
            PauseOperation op = new PauseOperation(TriggerLoadFinished);
            _processingManager.EnqueueOperationFitToScreen(op);
            _processingManager.EnqueueOperationZoom(op);
            _countdownEvent.Wait();
            
        }

        /// <summary>
        /// Called once per pipeline; the second call releases the waiting thread.
        /// </summary>
        private void TriggerLoadFinished(IProcessingExtended processingFitToScreen)
        {
            _countdownEvent.Signal();
        }

        /// <summary>
        /// Default render mode for committed changes: SelectionRemoveFitToScreen on the
        /// fit-to-screen pipeline.
        /// </summary>
        protected void AddRenderFitToScreenZoom()
        {
            var fitSetting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.SelectionRemoveFitToScreen, _imageStorage.ImageState.GetImageSize());
            var zoomSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(fitSetting, zoomSetting);
        }

        protected void AddRenderFitToScreenZoom(ProcessingRenderEnum renderEnum)
        {
            var fitSetting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, renderEnum, _imageStorage.ImageState.GetImageSize());
            var zoomSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(fitSetting, zoomSetting);
        }

        /// <summary>
        /// The fit-to-screen render is always requested; the zoom render only when the image state
        /// allows it.
        /// </summary>
        private void AddRenderLayerOperation(RenderSetting fitToScreenSetting, RenderSetting zoomSetting)
        {
            _processingManager.AddRenderOperationFitToScreen(fitToScreenSetting);
            if(_layersSettingsHelper.IsCanProcessingZoom(_imageStorage.ImageState))
            {
                _processingManager.AddRenderOperationZoom(zoomSetting);
            }
        }

        /// <summary>
        /// Enqueued like any other change, so it renders unless batched.
        /// </summary>
        public void SetShowColdPixelsBase(bool show)
        {
            Enqueue(new SetShowColdPixelsOperation(show));
        }

        public void SetShowHotPixelsBase(bool show)
        {
            Enqueue(new SetShowHotPixelsOperation(show));
        }

        /// <summary>
        /// Non-develop filters can always be applied; RawDevelopment changes wait until the image
        /// load state is a valid initial state.
        /// </summary>
        private bool GetCanApplyRawDevelopChanges(Common.Infrastructure.Enums.Filters filter)
        {
            if (_imageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                return true;
            }

            return !(filter == Infrastructure.Enums.Filters.RawDevelopment);
        }

        /// <summary>
        /// Looks in the current layer's tree; false when the filter is not found there.
        /// </summary>
        private bool IsSharpeningFilter(uint filterID)
        {
            IFilterDTO filter = GetFilterByID(CurrentLayer.ID, filterID);
            if (filter == null)
            {
                return false;
            }

            return filter.FilterType == Infrastructure.Enums.Filters.RawDevelopmentSharpen;
        }

        /// <summary>
        /// Walks layers from index 0 and stops at the first image layer that is not the base layer.
        /// </summary>
        protected IList<IFilterDTO> ResetFiltersOnImageLoadStateChanged()
        {
            IList<IFilterDTO> defineResult = new List<IFilterDTO>();
            var data = _image.GetTemperatureTintForImage();
            for (int i = 0; i < _layers.Count; i++)
            {
                Layer layer = _layers[i];
                
                if (!layer.IsBaseLayer && layer.LayerType == LayerTypeEnum.ImageLayer)
                {
                    break;
                }
         
                for (int j = 0; j < layer.FiltersGroup.Filters.Count; j++)
                {
                    IFilterDTO filter = layer.FiltersGroup.Filters[j];
                    if (filter.FilterType == Infrastructure.Enums.Filters.RawDevelopment)
                    {
                        for (int k = 0; k < filter.SubFilters.Count; k++)
                        {
                            IFilterDTO subFilter = filter.SubFilters[k];

                            // A develop filter's color correction subfilter gets image-based
                            // temperature and tint defaults, then the whole develop filter is
                            // reset and reported.
                            if (subFilter.FilterType == Infrastructure.Enums.Filters.RawDevelopmentColorCorrection)
                            {
                                ResetTemperateureTintForFilter(layer, subFilter, data);
                                ResetFilter(layer, (FilterDTO)filter);
                                defineResult.Add(filter);
                            }
                        }
                    }
                    else if (filter.FilterType == Infrastructure.Enums.Filters.RawLensDistortion)
                    {
                        ResetTemperateureTintForFilter(layer, filter, data);
                        ResetFilter(layer, (FilterDTO)filter);
                        defineResult.Add(filter);
                    }
                }
            }

            return defineResult;
        }

        /// <summary>
        /// Sets image-based temperature and tint defaults on the filter's effects.
        /// </summary>
        private void ResetTemperateureTintForFilter(ILayer layer, IFilterDTO filter, TemperatureTintData data)
        {
            var temperatureEffect = GetEffectByName(filter.Effects, "Temperature");
            ResetRawDevelopEffectUIValue(temperatureEffect, data.Temperature);
            var tintEffect = GetEffectByName(filter.Effects, "Tint");
            ResetRawDevelopEffectUIValue(tintEffect, data.Tint);
        }

        /// <summary>
        /// Converts the value to the model scale and sets both Default and Value.
        /// </summary>
        private void ResetRawDevelopEffectUIValue(EffectDTO effect, float value)
        {
            effect.Default = effect.ConverterToModel(value, effect);
            effect.Value = effect.Default;
        }

        /// <summary>
        /// Matches the given name against ParamName, not EffectName; returns null when no effect
        /// matches.
        /// </summary>
        private EffectDTO GetEffectByName(IList<IEffectDTO> effects, string effectName)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                IEffectDTO effect = effects[i];
                if (effect.ParamName == effectName)
                {
                    return (EffectDTO)effect;
                }
            }

            return null;
        }

        protected MiplImageLoadStateEnum GetCurrentLoadState()
        {
            // Reads the load state from the image set by AddInitialImageLayer.
            return _image.GetLoadState();
        }
    }
}
