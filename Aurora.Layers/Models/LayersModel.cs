/*
 * Connects the layers panel to the active image document. It subscribes to document-level events
 * on the shared event aggregator and re-raises each as a plain delegate (LayersUpdated,
 * CurrentLayerChanged, LayerAdded and so on), usually reduced to a layer ID and a value. A
 * NewDocumentCreated event supplies the document and its layers service, which are cached and used
 * by the command methods, so commands issued before that event find no service. Commands such as
 * setting the current layer, opacity, layer order or a luminosity mask go to that service. Brush
 * mode is tracked from module navigation and reported only when it flips.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.Parameters;
using CyraTo;
using Prism.Events;
using System.Windows.Media.Imaging;
using System;
using Common.Infrastructure.DataModels;
using System.Threading.Tasks;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace Aurora.Layers.Models
{
    public class LayersModel
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Null until a NewDocumentCreated event arrives; some commands check for that and return,
        /// others call it directly.
        /// </summary>
        private ILayersService _layersService;
        /// <summary>
        /// True while the current module is Colorize, Drawing or HealBrush; kept so that only real
        /// changes are reported.
        /// </summary>
        private bool _isBrushMode;
        private IImageDocument _document;

        public Action LayersUpdated;
        public Action<uint> CreateLuminosityMask;
        public Action<ILayer> CurrentLayerChanged;
        public Action<ILayout> CurrentLayoutChanged;
        public Action<ILayer, uint> LayerAdded;
        public Action<uint> LayerRemoved;
        public Action<uint, uint> LayerMoved;
        public Action<uint, double> LayerOpacityChanged;
        public Action<uint, BlendModeEnum> LayerBlendModeChanged;
        public Action<uint, LayerEnabledEnum> LayerEnabledChanged;
        public Action<uint, BitmapSource> LayerMaskChanged;
        public Action<bool> IsBrushModeChanged;

        public LayersModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public IEnumerable<ILayer> GetLayers()
        {
            // A fresh list is returned each time, empty when there is no document or layers
            // manager, so changing it does not affect the document's collection.
            var layers = new List<ILayer>();
            var imageLayers = _document?.LayersManager?.Layers;

            if (imageLayers == null)
            {
                return layers;
            }

            // Hidden layers are filtered out; the remaining layers keep the manager's order.
            layers = new List<ILayer>
                (imageLayers.Where(x => x.IsHidden == false).ToList());

            return layers;
        }

        public void SetCurrentLayer(uint layerID)
        {
            if (_layersService == null)
            {
                return;
            }

            // The service is called only when there is no current layer or its ID differs from the
            // requested one, so selecting the already-current layer issues no call.
            var currentLayer = _layersService.GetCurrentLayer();
            if (currentLayer == null || currentLayer.ID != layerID)
            {
                _layersService.SetCurrentLayer(layerID);
            }
        }

        public void SetCurrentLayout(uint layerID)
        {
            if (_layersService == null)
            {
                return;
            }

            // The parameter is compared against the current layout's ID, with the same
            // skip-if-unchanged rule as SetCurrentLayer.
            var currentLayout = _layersService.GetCurrentLayout();
            if (currentLayout == null || currentLayout.ID != layerID)
            {
                _layersService.SetCurrentLayout(layerID);
            }
        }

        public void ChangeLayerEnabled(uint layerID)
        {
            _layersService.ChangeLayerEnabled(layerID);
        }

        public void SetOpacity(uint layerID, double opacity)
        {
            // Null-conditional: with no document loaded, opacity calls do nothing.
            _layersService?.SetLayerOpacity(layerID, opacity);
        }

        public void PreviewSetOpacity(uint layerID, double opacity)
        {
            _layersService?.PreviewUpdateOpacity(layerID, opacity);
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode)
        {
            _layersService.SetImageMappingMode(layerId, imageMappingMode);
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            _layersService.MoveLayer(layerID, moveOverLayerID);
        }

        public async Task AddLuminosityMaskToLayer(uint layerId)
        {
            // The progress message is translated before it is published; progress is shown before
            // the work starts and hidden after the awaited task completes.
            RaiseShowProgress("Creating Luminosity Mask".Translate());
            // The mask is built on a thread-pool thread, so the caller's thread is free meanwhile;
            // if SetLuminosityMask throws, the exception surfaces at this await and the hide step
            // below does not run.
            await Task.Run(() =>
            {
                _layersService.SetLuminosityMask(layerId);
            });
            RaiseHideProgress();

        }

        private void Init()
        {
            var currentModuleType = NavigationManager.Instance.GetCurrentModule();
            // The starting brush mode comes from the module active when this model is built, so
            // the first navigation event reports a change only if it crosses between brush and
            // non-brush modules.
            _isBrushMode = currentModuleType == NavigationToViewEnum.Colorize || currentModuleType == NavigationToViewEnum.Drawing || currentModuleType == NavigationToViewEnum.HealBrush;

            // All handlers run on the UI thread and are held weakly by Prism
            // (keepSubscriberReferenceAlive is false), so this object needs a strong reference
            // elsewhere to keep receiving events.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerAdded>().Subscribe(OnLayerAdded, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerRemoved>().Subscribe(OnLayerRemoved, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerMoved>().Subscribe(OnLayerMoved, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerBlendModeChanged>().Subscribe(OnLayerBlendModeChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerOpacityChanged>().Subscribe(OnLayerOpacityChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerEnabledChanged>().Subscribe(OnLayerEnabledChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(OnLayerMaskChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CreateLuminosityMaskEvent>().Subscribe(OnCreateLuminosityMask, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // The document and service are replaced before anything is raised, so handlers
            // reacting to these callbacks already see the new document through GetLayers and the
            // command methods.
            _document = document;
            _layersService = _document?.LayersService;
            // CurrentLayerChanged is raised both before and after LayersUpdated with the new
            // document's current layer.
            RaiseCurrentLayerChanged(document?.LayersService.GetCurrentLayer());

            RaiseLayersUpdated();
            RaiseCurrentLayerChanged(document?.LayersService.GetCurrentLayer());
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            RaiseCurrentLayerChanged(layer);
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            RaiseCurrentLayoutChanged(layout);
        }

        private void OnLayerAdded(LayerAddedParameters parameters)
        {
            RaiseLayerAdded(parameters);
        }

        private void OnLayerRemoved(uint removedLayerID)
        {
            RaiseLayerRemoved(removedLayerID);
        }

        private void OnLayerMoved(LayerMovedParameters parameters)
        {
            RaiseLayerMoved(parameters.MovedLayerID, parameters.MovedOverLayerID);
        }

        private void OnLayerMaskChanged(MaskChangedParameters parameters)
        {
            RaiseLayerMaskChanged(parameters.IdLayer, parameters.Image);
        }

        private void OnLayerEnabledChanged(ILayer layer)
        {
            // The enabled state is read from the layer object when the event is handled, not
            // carried in the event.
            RaiseLayerEnabledChanged(layer, layer.LayerEnabled);
        }

        private void OnLayerBlendModeChanged(LayerBlendModeChangedParameters parameters)
        {
            RaiseLayerBlendModeChanged(parameters.Layer, parameters.BlendMode);
        }

        private void OnLayerOpacityChanged(LayerOpacityChangedParameters parameters)
        {
            RaiseLayerOpacityChanged(parameters.Layer, parameters.Opacity);
        }

        private void OnNavigationToModule(NavigationToViewEnum currentView)
        {
            // Uses the same module test as Init; IsBrushModeChanged fires only when the result
            // differs from the stored value. For example, Drawing to HealBrush raises nothing,
            // while Drawing to a module outside the three raises false.
            bool isBrushMode = currentView == NavigationToViewEnum.Colorize || currentView == NavigationToViewEnum.Drawing || currentView == NavigationToViewEnum.HealBrush;

            if (isBrushMode != _isBrushMode)
            {
                _isBrushMode = isBrushMode;
                RaiseIsBrushModeChanged(isBrushMode);
            }
        }

        private void RaiseLayersUpdated()
        {
            if (LayersUpdated != null)
            {
                LayersUpdated.Invoke();
            }
        }

        private void RaiseCurrentLayerChanged(ILayer layer)
        {
            if (CurrentLayerChanged != null)
            {
                CurrentLayerChanged.Invoke(layer);
            }
        }

        private void RaiseCurrentLayoutChanged(ILayout layout)
        {
            if (CurrentLayoutChanged != null)
            {
                CurrentLayoutChanged.Invoke(layout);
            }
        }

        private void RaiseLayerAdded(LayerAddedParameters parameters)
        {
            // Unlike the other raisers, this checks the parameters rather than the delegate, and
            // guards the delegate with a null-conditional call.
            if (parameters != null)
            {
                LayerAdded?.Invoke(parameters.Layer, parameters.AfterLayerID);
            }
        }

        private void RaiseLayerRemoved(uint removedLayerID)
        {
            if (LayerRemoved != null)
            {
                LayerRemoved.Invoke(removedLayerID);
            }
        }

        private void RaiseLayerEnabledChanged(ILayer layer, LayerEnabledEnum layerEnabled)
        {
            if (LayerEnabledChanged != null)
            {
                LayerEnabledChanged.Invoke(layer.ID, layerEnabled);
            }
        }

        private void RaiseLayerBlendModeChanged(ILayer layer, BlendModeEnum blendMode)
        {
            if (LayerBlendModeChanged != null)
            {
                LayerBlendModeChanged.Invoke(layer.ID, blendMode);
            }
        }

        private void RaiseLayerOpacityChanged(ILayer layer, double opacity)
        {
            if (LayerOpacityChanged != null)
            {
                LayerOpacityChanged.Invoke(layer.ID, opacity);
            }
        }

        private void RaiseLayerMoved(uint movedLayerID, uint movedOverLayerID)
        {
            if (LayerMoved != null)
            {
                LayerMoved.Invoke(movedLayerID, movedOverLayerID);
            }
        }

        private void RaiseLayerMaskChanged(uint idLayer, BitmapSource image)
        {
            if (LayerMaskChanged != null)
            {
                LayerMaskChanged.Invoke(idLayer, image);
            }
        }

        private void RaiseIsBrushModeChanged(bool isBrushMode)
        {
            if (IsBrushModeChanged != null)
            {
                IsBrushModeChanged.Invoke(isBrushMode);
            }
        }

        private void OnCreateLuminosityMask(uint layerId)
        {
            RaiseCreateLuminosityMask(layerId);
        }

        private void RaiseCreateLuminosityMask(uint layerId)
        {
            CreateLuminosityMask?.Invoke(layerId);
        }

        private void RaiseShowProgress(string message)
        {
            var progressInfo = new ProgressInfo(message, false);
            _eventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);
        }

        private void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void RaiseExportFinished()
        {
            _eventAggregator.GetEvent<ExportFinished>().Publish();
        }
    }
}
