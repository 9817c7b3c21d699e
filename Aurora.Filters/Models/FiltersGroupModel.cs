/*
 * Connects application-wide Prism events and the HSL command mediators to public Action fields
 * that other objects assign, and forwards their edits to the current document's FiltersService and
 * LayersService. The services are taken from the document when NewDocumentCreated is handled, so
 * every internal method that uses them throws NullReferenceException until that event has arrived.
 * Incoming events are re-raised through Raise helpers that invoke the matching Action only when
 * one is set. Each change of filters group also requests the hue view through HSLSetHueVisible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Prism.Events;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Core.Services;
using Common.Infrastructure.Mediators;

namespace Aurora.Filters.Models
{
    public class FiltersGroupModel
    {
        /// <summary>
        /// These are public fields rather than events, so any holder can replace a delegate with =
        /// or add one with +=. Each is null until assigned, and the Raise helpers skip null.
        /// </summary>
        public Action CreateNewPreset;
        public Action CollapseAll;
        public Action ResetAll;
        public Action ExpandAll;
        public Action HSLSetHueVisible;
        public Action HSLSetSaturationVisible;
        public Action HSLSetLuminanceVisible;

        public Action<IFiltersGroupDTO> ReinitFiltersGroup;
        /// <summary>
        /// Receives the layer ID and that layer's filters group, both when a document is created
        /// and on each FiltersGroupChanged event that passes the service check.
        /// </summary>
        public Action<uint, IFiltersGroupDTO> FiltersGroupChanged;

        public Action<IFilterDTO> FilterUpdated;
        /// <summary>
        /// Arguments are the layer ID, the filter ID and the changed effect, in that order.
        /// </summary>
        public Action<uint, uint, IEffectDTO> EffectUpdated;
        public Action<uint, BitmapSource> FilterMaskChanged;

        private readonly IEventAggregator _eventAggregator;
        private FiltersService _filterService;
        private ILayersService _layerService;

        /// <summary>
        /// Defaults to false, and while it is false SetSelectedFilter forwards nothing.
        /// </summary>
        public bool IsFilterSelectionEnabled { get; set; }

        public FiltersGroupModel()
        {
            // The aggregator comes from the static EventContainer instance, so every instance
            // subscribes to the same application-wide events.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// The trailing false is passed unchanged to FiltersService.UpdateEffect. Calls made before
        /// a document exists throw, because _filterService is still null.
        /// </summary>
        internal void UpdateEffect(string filterName, IEffectDTO effect, double newValue)
        {
            _filterService.UpdateEffect(filterName, effect, newValue, false);
        }

        internal void PreviewUpdateValue(IEffectDTO effect, double nextValue)
        {
            _filterService.PreviewUpdateEffect(effect, nextValue);
        }

        /// <summary>
        /// Opacity previews and commits apply to whichever layer is current at the moment of the
        /// call, looked up through the layers service each time.
        /// </summary>
        internal void PreviewUpdateOpacity(uint filterID, double newOpacity)
        {
            uint currentLayer = GetCurrentLayer().ID;
            _filterService.PreviewUpdateOpacity(currentLayer, filterID, newOpacity);
        }

        /// <summary>
        /// Throws NullReferenceException until NewDocumentCreated has set _layerService. The lens
        /// correction, extra-filter, opacity and enable methods all call it to target the current
        /// layer.
        /// </summary>
        internal ILayer GetCurrentLayer()
        {
            return _layerService.GetCurrentLayer();
        }

        internal IFilterDTO GetLensCorrectionFilter()
        {
            return _layerService.GetLensCorrectionFilter(GetCurrentLayer().ID);
        }

        internal void SetAllFilterEnableForExtraFilter()
        {
            _layerService.SetAllFilterEnableForExtraFilter(GetCurrentLayer().ID);
        }

        internal void SetAllFilterDisableForExtraFilter()
        {
            _layerService.SetAllFilterDisableForExtraFilter(GetCurrentLayer().ID);
        }

        /// <summary>
        /// Publishes straight to the aggregator, so subscribers elsewhere receive the layer and the
        /// filter wrapped in one parameters object.
        /// </summary>
        internal void RaiseDodgeBurnLayerFilterChanged(ILayer layer, IFilterDTO filter)
        {
            var parameters = new DodgeBurnLayerFilterChangedParameters(layer, filter);
            _eventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Publish(parameters);
        }

        internal void RaisePickerFilterChanged(IFilterDTO filter)
        {
            _eventAggregator.GetEvent<PickerFilterChanged>().Publish(filter);
        }

        internal IFilterDTO GetOrCreateLensCorrectionFilter()
        {
            return _layerService.GetOrCreateLensCorrectionFilter(GetCurrentLayer().ID);
        }

        internal bool IsCanContainLensCorrectionFilter()
        {
            return _layerService.IsCanContainLensCorrectionFilter(GetCurrentLayer().ID);
        }

        internal void UpdateOpacity(uint filterID, double newOpacity)
        {
            uint currentLayer = GetCurrentLayer().ID;
            _filterService.SetFilterOpacity(currentLayer, filterID, newOpacity);
        }

        internal void UpdateEnabled(uint filterID, string filterName, bool isEnable)
        {
            uint currentLayer = GetCurrentLayer().ID;
            _filterService.SetFilterEnabled(currentLayer, filterID, filterName, isEnable);
        }

        internal void SetOptionalDataEffect(string filterName, Common.Infrastructure.Enums.Filters filterType, IEffectDTO effect)
        {
            _filterService.SetOptionalDataEffect(filterName, filterType, effect);
        }

        internal void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            _filterService.PreviewSetOptionalData(effect, newOptionalData);
        }

        internal void IsEnable(bool mode)
        {
            _filterService.ChangedEnabledFilter(mode);
        }

        internal void ResetFilter(FilterModel filter)
        {
            _filterService.ResetFilter(filter.GetDTO());
        }

        /// <summary>
        /// Selection changes made while IsFilterSelectionEnabled is false are dropped rather than
        /// queued.
        /// </summary>
        internal void SetSelectedFilter(FilterModel filter)
        {
            if (IsFilterSelectionEnabled)
            {
                _filterService.SelectedFilter(filter.GetDTO());
            }
        }

        /// <summary>
        /// Resets by layer name, unlike the opacity and enable methods, which resolve the current
        /// layer ID.
        /// </summary>
        internal void ResetAllFilters(string layerName)
        {
            _filterService.ResetAllFilters(layerName);
        }

        private void Init()
        {
            // Each subscription runs its handler on the UI thread and passes false for
            // keepSubscriberReferenceAlive. Prism then holds only a weak reference, so the owner
            // must keep this instance alive for it to go on receiving events.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FilterUpdated>().Subscribe(OnFilterUpdated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(OnFilterMaskChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<EffectUpdated>().Subscribe(OnEffectUpdated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FiltersGroupChanged>().Subscribe(OnFiltersGroupChanged, ThreadOption.UIThread, false);

            _eventAggregator.GetEvent<FilterChanged>().Subscribe(OnFilterChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FilterChanged>().Subscribe(OnFilterChanged, ThreadOption.UIThread, false);

            // These event types are written with full namespaces because names such as
            // CreateNewPreset would otherwise resolve to this class's own fields.
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.CreateNewPreset>().Subscribe(OnCreateNewPreset, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.CollapseAll>().Subscribe(OnCollapseAll, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ExpandAll>().Subscribe(OnExpandAll, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ResetAll>().Subscribe(OnResetAll, ThreadOption.UIThread, false);

            InitCommandMediators();
        }

        private void InitCommandMediators()
        {
            // Setting ActionExecute points the three HSL visibility commands at this instance's
            // handlers.
            var commonCommandMediators = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            commonCommandMediators.PanelsVisibilityCommands.HSLSetHueVisible.ActionExecute = OnHSLSetHueVisible;
            commonCommandMediators.PanelsVisibilityCommands.HSLSetSaturationVisible.ActionExecute = OnHSLSetSaturationVisible;
            commonCommandMediators.PanelsVisibilityCommands.HSLSetLuminanceVisible.ActionExecute = OnHSLSetLuminanceVisible;
        }

        /// <summary>
        /// Called after every filters group change, so the hue view is requested each time a group
        /// is loaded.
        /// </summary>
        private void SetInitialHslState()
        {
            OnHSLSetHueVisible();
        }

        /// <summary>
        /// Takes the layer ID from the caller instead of using the current layer.
        /// </summary>
        internal Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType)
        {
            return _layerService.GetFilterExpandedData(layerId, filterType);
        }

        /// <summary>
        /// The services must be stored before InitFilterGroup raises FiltersGroupChanged, because
        /// handlers of that delegate may call back into methods that use them.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            _filterService = document.FiltersService;
            _layerService = document.LayersService;
            InitFilterGroup(document);
        }

        private void OnCollapseAll() { RaiseCollapseAll(); }
        private void OnResetAll() { RaiseResetAll(); }
        private void OnExpandAll() { RaiseExpandAll(); }
        private void OnCreateNewPreset() { RaiseCreateNewPreset(); }

        /// <summary>
        /// Requires the document's LayersManager to have a current layer, whose ID and filters
        /// group are sent to FiltersGroupChanged.
        /// </summary>
        private void InitFilterGroup(IImageDocument document)
        {
            RaiseFiltersGroupChanged(document.LayersManager.CurrentLayer.ID, document.LayersManager.CurrentLayer.FiltersGroup);
            SetInitialHslState();
        }

        private void OnFilterMaskChanged(MaskChangedParameters parameters)
        {
            RaiseFilterMaskChanged(parameters.IdLayer, parameters.Image);
        }

        /// <summary>
        /// Events that arrive before any document was created are dropped, since handlers would
        /// have no services to call back into.
        /// </summary>
        private void OnFiltersGroupChanged(FiltersGroupChangedParameters parameters)
        {
            if (_filterService == null || _layerService == null)
            {
                return;
            }

            RaiseFiltersGroupChanged(parameters.LayerID, parameters.FiltersGroup);
            SetInitialHslState();
        }

        private void OnFilterUpdated(FilterUpdatedParameters parameters)
        {
            RaiseFilterUpdated(parameters.Filter);
        }

        /// <summary>
        /// FilterChanged is handled the same way as FilterUpdated, so listeners on the
        /// FilterUpdated delegate see both events.
        /// </summary>
        private void OnFilterChanged(FilterChangedParameters parameters)
        {
            RaiseFilterUpdated(parameters.Filter);
        }

        private void OnEffectUpdated(EffectUpdatedParameters parameters)
        {
            RaiseEffectUpdated(parameters.LayerID, parameters.FilterID, parameters.Effect);
        }

        /// <summary>
        /// These handlers are the ActionExecute targets set in InitCommandMediators, and each only
        /// relays to the matching HSL delegate.
        /// </summary>
        private void OnHSLSetHueVisible()
        {
            RaiseHSLSetHueVisible();
        }

        private void OnHSLSetSaturationVisible()
        {
            RaiseHSLSetSaturationVisible();
        }

        private void OnHSLSetLuminanceVisible()
        {
            RaiseHSLSetLuminanceVisible();
        }

        private void RaiseHSLSetHueVisible()
        {
            HSLSetHueVisible?.Invoke();
        }

        private void RaiseHSLSetSaturationVisible()
        {
            HSLSetSaturationVisible?.Invoke();
        }

        private void RaiseHSLSetLuminanceVisible()
        {
            HSLSetLuminanceVisible?.Invoke();
        }

        /// <summary>
        /// Every Raise helper uses ?., so an unassigned delegate turns the call into a no-op
        /// instead of throwing.
        /// </summary>
        private void RaiseFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup)
        {
            FiltersGroupChanged?.Invoke(idLayer, filtersGroup);
        }

        private void RaiseFilterUpdated(IFilterDTO filter)
        {
            FilterUpdated?.Invoke(filter);
        }

        private void RaiseEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            EffectUpdated?.Invoke(idLayer, idFilter, effect);
        }

        private void RaiseFilterMaskChanged(uint idFilter, BitmapSource image)
        {
            FilterMaskChanged?.Invoke(idFilter, image);
        }

        private void RaiseReinitFiltersGroup(IFiltersGroupDTO filtersGroup)
        {
            ReinitFiltersGroup?.Invoke(filtersGroup);
        }

        private void RaiseCreateNewPreset()
        {
            CreateNewPreset?.Invoke();
        }

        private void RaiseCollapseAll()
        {
            CollapseAll?.Invoke();
        }

        private void RaiseExpandAll()
        {
            ExpandAll?.Invoke();
        }

        private void RaiseResetAll()
        {
            ResetAll?.Invoke();
        }
    }
}
