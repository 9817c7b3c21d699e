/*
 * Creates presets from the current layer and manages the queue that renders preset preview images.
 * AddNewPreset clones the current layer's filter group and stores it with the layer's opacity. It
 * then tells the layer, publishes PresetAdded and returns a clone. LayerChanged and GroupChanged
 * replace the preview model under a lock: the old model is stopped, and for a non-null layer a new
 * QueuePresetsUpdate is built and initialised for that layer. GetPreviewImage requests are
 * forwarded to whichever model is current and are ignored before the first one exists. Dispose
 * disposes the processing manager and clears references.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Services;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Managers
{
    public class PresetsManager : IDisposable
    {
        private IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private ILayersManager _layersManager;
        private INumberGeneratorService _numberGenerator;

        private PresetsStorage _storage;
        private QueuePresetsUpdate _model;

        private ProcessingSettings _processingSettings;

        /// <summary>
        /// Guards only the replacement of _model; GetPreviewImage and StopUpdatePresetPreview read
        /// _model without taking it.
        /// </summary>
        private Object _queueLock = new Object();

        public PresetsManager(IProcessingManager processingManager, ILayersManager layersManager, INumberGeneratorService numberGenerator, PresetsStorage storage, ProcessingSettings processingSettings)
        {
            if(processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }

            _processingSettings = processingSettings;
            _storage = storage;
            _processingManager = processingManager;
            _layersManager = layersManager;
            _numberGenerator = numberGenerator;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        internal IFiltersGroupDTO AddNewPreset(string newPresetName)
        {
            // Returns null at any of three points: no current layer, no cloned filter group, or no
            // preset from storage.
            ILayer layer = _layersManager.CurrentLayer;

            if (layer == null)
            {
                return null;
            }

            IFiltersGroupDTO filtersGroup = _layersManager.CloneFiltersGroupForNewPreset(layer.ID);

            if (filtersGroup == null)
            {
                return null;
            }

            // The cast to the concrete FiltersGroupDTO throws InvalidCastException if storage
            // returns another implementation.
            FiltersGroupDTO preset = (FiltersGroupDTO)_storage.AddNewPreset(newPresetName, filtersGroup, layer.Opacity);

            if (preset == null)
            {
                return null;
            }

            layer.PresetCreated(preset);

            PresetAddedParamters param = new PresetAddedParamters(preset);

            var eve = _eventAggregator.GetEvent<PresetAdded>();
            eve.Publish(param);

            // The caller receives the result of Clone rather than the object given to
            // PresetCreated and to the event.
            return (IFiltersGroupDTO)preset.Clone();
        }

        internal void GetPreviewImage(IFiltersGroupDTO preset)
        {
            if (_model == null)
            {
                return;
            }

            _model.GetPreviewImage(preset);
        }

        internal void GetPreviewImage(IEnumerable<IFiltersGroupDTO> presets)
        {
            if (_model == null)
            {
                return;
            }

            _model.GetPreviewImage(presets);
        }

        internal void LayerChanged(ILayer layer)
        {
            // After Dispose has cleared the processing manager, layer changes are ignored.
            if(_processingManager == null)
            {
                return;
            }

            lock(_queueLock)
            {
                // The old model is stopped before the null check; with a null layer it stays
                // assigned to _model in its stopped state.
                StopUpdatePresetPreview();

                if (layer == null)
                {
                    return;
                }

                // A new model is built on every change, and the layers manager supplies the image
                // storage.
                _model = new QueuePresetsUpdate(_processingManager, _layersManager, _layersManager.ImageStorage, _numberGenerator, _storage, _processingSettings);
                _model.InitUpdatePreview(layer);
            }
        }

        /// <summary>
        /// Runs the same steps as LayerChanged.
        /// </summary>
        internal void GroupChanged(ILayer layer)
        {
            if (_processingManager == null)
            {
                return;
            }

            lock (_queueLock)
            {
                StopUpdatePresetPreview();

                if (layer == null)
                {
                    return;
                }

                _model = new QueuePresetsUpdate(_processingManager, _layersManager, _layersManager.ImageStorage, _numberGenerator, _storage, _processingSettings);
                _model.InitUpdatePreview(layer);
            }
        }

        public void StopUpdatePresetPreview()
        {
            if(_model != null)
            {
                _model.StopUpdatePresetPreview();
            }
        }

        public void Dispose()
        {
            // Disposes the processing manager it was given, then clears references; the preview
            // model is stopped last and _model itself is not cleared.
            _processingManager.Dispose();
            _processingManager = null;

            _layersManager = null;
            _storage = null;
            _numberGenerator = null;

            StopUpdatePresetPreview();
        }
    }
}
