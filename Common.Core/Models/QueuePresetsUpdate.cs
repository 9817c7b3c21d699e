/*
 * Renders preset previews for one layer on a background task and publishes each one as an
 * UpdatePresetPreview event. InitUpdatePreview creates the cancellation source, the queue and the
 * wake-up signal, then starts the worker. The GetPreviewImage overloads add presets under the lock
 * and set the signal. The worker drains the queue, renders each preset through its
 * PresetsUpdateModel and publishes the non-null images. StopUpdatePresetPreview cancels, stops and
 * drops the model, and sets the signal so a waiting worker wakes and exits. Init must run before
 * enqueuing or stopping, since the queue and signal are created there.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Core.Operations;
using Common.Core.Services;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Common.Core.Models
{
    public class QueuePresetsUpdate
    {
        /// <summary>
        /// Guards _presetsUpdates, which callers fill and the worker drains from another thread.
        /// </summary>
        object _queueLock = new object();

        IEventAggregator _eventAggregator;
        IProcessingManager _processingManager;
        IImageStorage _imageStorage;
        ILayersManager _layersManager;
        INumberGeneratorService _numberGenerator;
        PresetsUpdateModel _presetsUpdateModel;
        PresetsStorage _storage;
        List<IFiltersGroupDTO> _presetsUpdates;
        ManualResetEventSlim _updateEnqueued;
        CancellationTokenSource _cancelToken;
        ProcessingSettings _processingSettings;

        public QueuePresetsUpdate(IProcessingManager processingManager, ILayersManager layersManager,
            IImageStorage imageStorage, INumberGeneratorService numberGenerator,
            PresetsStorage storage, ProcessingSettings processingSettings)
        {
            if (processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }

            _processingSettings = processingSettings;
            _storage = storage;
            _processingManager = processingManager;
            _layersManager = layersManager;
            _imageStorage = imageStorage;
            _numberGenerator = numberGenerator;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// A null layer starts nothing and leaves the queue fields as they were.
        /// </summary>
        internal void InitUpdatePreview(ILayer layer)
        {
            if (layer == null)
            {
                return;
            }

            Init(layer.ID);
        }

        internal void GetPreviewImage(IFiltersGroupDTO preset)
        {
            Enqueue(preset);
        }

        internal void GetPreviewImage(IEnumerable<IFiltersGroupDTO> presets)
        {
            Enqueue(presets);
        }

        internal void StopUpdatePresetPreview()
        {
            _cancelToken?.Cancel();
            _presetsUpdateModel?.StopUpdate();
            _presetsUpdateModel = null;
            // Without this the worker could stay blocked in Wait and never see the cancellation.
            _updateEnqueued.Set();
        }

        void Enqueue(IFiltersGroupDTO preset)
        {
            lock (_queueLock)
            {
                _presetsUpdates.Add(preset);
            }

            _updateEnqueued.Set();
        }

        void Enqueue(IEnumerable<IFiltersGroupDTO> presets)
        {
            lock (_queueLock)
            {
                foreach (var item in presets)
                {
                    _presetsUpdates.Add(item);
                }
            }

            _updateEnqueued.Set();
        }

        void Init(uint layerID)
        {
            _cancelToken = new CancellationTokenSource();
            // The token is captured here so this worker keeps its own token even after a later
            // Init replaces _cancelToken.
            var token = _cancelToken.Token;
            _presetsUpdates = new List<IFiltersGroupDTO>();
            _updateEnqueued = new ManualResetEventSlim();
            var task = new Task(() => { RunQueue(layerID, token); });
            task.Start();
        }

        void RunQueue(uint layerID, CancellationToken token)
        {
            var model = CreateModel(layerID);

            // A null model ends the worker at once. That happens on a second Init with no stop
            // between, because only one model is live at a time.
            if (model == null)
            {
                return;
            }

            do
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                _updateEnqueued.Wait();
                // Resetting before the drain loses no work. A preset added before the drain is
                // taken by it, and one added after sets the signal again for the next pass. At
                // worst this causes one pass over an empty list.
                _updateEnqueued.Reset();

                if (token.IsCancellationRequested)
                {
                    return;
                }

                UpdatePresetsPreviews(model, token);
            }
            while (!token.IsCancellationRequested);
        }

        /// <summary>
        /// Copies and clears the queue under the lock, then renders outside it, so callers adding
        /// presets are not held up by rendering. A preset queued twice is rendered twice.
        /// </summary>
        void UpdatePresetsPreviews(PresetsUpdateModel model, CancellationToken token)
        {
            List<IFiltersGroupDTO> listCopy = new List<IFiltersGroupDTO>();

            lock (_queueLock)
            {
                _presetsUpdates.ForEach(preset => { listCopy.Add(preset); });
                _presetsUpdates.Clear();
            }

            UpdatePresets(model, listCopy, token);
        }

        void UpdatePresets(PresetsUpdateModel model, List<IFiltersGroupDTO> list, CancellationToken token)
        {
            foreach (var preset in list)
            {
                var uuid = preset.Uuid;

                // Checking on both sides of the slow render means a stop drops the rest of the
                // batch and does not publish a preview that was already being rendered.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var preview = model.GetPreviewImage(preset);

                if (token.IsCancellationRequested)
                {
                    return;
                }

                RaiseUpdatePresetPreview(uuid, preview);

                if (token.IsCancellationRequested)
                {
                    return;
                }
            }
        }

        PresetsUpdateModel CreateModel(uint idLayerSelect)
        {
            // Until a stop drops the model, later calls return null, which ends that worker.
            if (_presetsUpdateModel != null)
            {
                return null;
            }

            _presetsUpdateModel = new PresetsUpdateModel(
                _processingManager, _imageStorage, _layersManager, _numberGenerator, _processingSettings);

            _presetsUpdateModel.StartUpdate(idLayerSelect);

            return _presetsUpdateModel;
        }

        void RaiseUpdatePresetPreview(string uuid, BitmapSource preview)
        {
            // A null preview publishes nothing, so listeners only receive images.
            if (preview != null)
            {
                _eventAggregator.GetEvent<UpdatePresetPreview>().Publish(new PresetUpdatePreviewParameters(uuid, preview));
            }
        }
    }
}
