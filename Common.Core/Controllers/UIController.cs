/*
 * Publishes document, layer, filter and history changes as Prism events on the aggregator taken
 * from EventContainer. Two flags let callers mute events. Between StartDocumentLoad and
 * StopDocumentLoad, every method that checks IsRaiseEvent returns without publishing. Between
 * StartHistoryStepChange and StopHistoryStepChange, the filters-group, current-layer and
 * filters-in-layer events are dropped. The remaining Raise methods publish unconditionally. Each
 * Start must be paired with its Stop, because nothing else clears the flags.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using CyraTo;
using Prism.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;

namespace Common.Core.Controllers
{
	public class UIController
	{
		#region Fields

		/// <summary>
		/// True only between StartHistoryStepChange and StopHistoryStepChange; read by
		/// RaiseFiltersGroupChanged, RaiseCurrentLayerChanged and RaiseFiltersInLayerChanged.
		/// </summary>
		private bool _isHistoryStepChanging;
		/// <summary>
		/// Read only through IsRaiseEvent; while true, every Raise method that calls it publishes
		/// nothing.
		/// </summary>
		private bool _isDocumentLoading;
		private readonly IEventAggregator _eventAggregator;

		#endregion

		#region Constructors

		public UIController()
		{
			// Captured once, so replacing the aggregator on EventContainer later does not affect
			// this controller.
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			Init();
		}

		#endregion

		#region History Changed Events

		public void StartHistoryStepChange()
		{
			// The flag is set before CurrentStepChanging goes out, so any Raise call a subscriber
			// makes in response is already filtered.
			_isHistoryStepChanging = true;
			_eventAggregator.GetEvent<CurrentStepChanging>().Publish();
		}

		public void StopHistoryStepChange()
		{
			// Only clears the flag; no event marks the end of the step change.
			_isHistoryStepChanging = false;
		}

		#endregion

		#region Document Load Changed Events (for prevent raising events)

		public void StartDocumentLoad()
		{
			// Does not mute history events or the unconditional Raise methods, such as
			// RaiseLayerAdded and RaiseLayerRemoved; those still publish while loading.
			_isDocumentLoading = true;
		}

		public void StopDocumentLoad()
		{
			_isDocumentLoading = false;
		}

		#endregion

		#region Filters

		private void RaiseFilterAdded(uint layerID, IFilterDTO filter)
		{
			FilterAddedParameters parameters = new FilterAddedParameters(layerID, filter);
			_eventAggregator.GetEvent<FilterAdded>().Publish(parameters);
		}

		#endregion

		#region Interface

		public void ImageMappingModeChanged(ImageMappingModes mode)
		{
			_eventAggregator.GetEvent<ImageMappingModeChanged>().Publish(mode);
		}

		public void RaiseImageLoadStateChanged(ImageLoadState state)
		{
			_eventAggregator.GetEvent<ImageLoadStateChanged>().Publish(state);
		}

		#endregion

		#region History

		public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list)
		{
			_eventAggregator.GetEvent<StepsChanged>().Publish(list);
		}

		public void HistoryCurrentStepChanged(uint id)
		{
			_eventAggregator.GetEvent<CurrentStepChanged>().Publish(id);
		}

		public void HistoryUserChangedStep()
		{
			_eventAggregator.GetEvent<UserChangedStep>().Publish();
		}

		#endregion

		#region Document(Image)

		public void RaiseFiltersGroupChanged(uint layerID,IFiltersGroupDTO presetData, IFilterDTO scrollToFilter = null)
		{
			// Dropped both while a document loads and while a history step changes. scrollToFilter
			// may be null and is passed through as given.
			if (!IsRaiseEvent())
			{
				return;
			}

			if (_isHistoryStepChanging)
			{
				return;
			}

			FiltersGroupChangedParameters parameters =
				new FiltersGroupChangedParameters(layerID, presetData, scrollToFilter);
			_eventAggregator.GetEvent<FiltersGroupChanged>().Publish(parameters);
		}

		public void RaiseWorkspacesListChanged()
		{
			_eventAggregator.GetEvent<WorkspacesListChangedEvent>().Publish();
		}

		public void RaiseLayerAdded(ILayer layer, uint afterLayerID)
		{
			LayerAddedParameters parameters = new LayerAddedParameters(layer, afterLayerID);
			_eventAggregator.GetEvent<LayerAdded>().Publish(parameters);
		}

		public void RaiseCurrentLayerChanged(ILayer layer)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			if (!_isHistoryStepChanging)
			{
				_eventAggregator.GetEvent<CurrentLayerChanged>().Publish(layer);
			}
		}

		public void RaiseCurrentLayoutChanged(ILayout layout)
		{
			_eventAggregator.GetEvent<CurrentLayoutChanged>().Publish(layout);
		}

		public void RaiseCurrentFilterChanged(IFilterDTO filter)
		{
			_eventAggregator.GetEvent<CurrentFilterChanged>().Publish(filter);
		}

		public void RaiseFilterMaskChanged(uint idFilter, BitmapSource imageMask)
		{
			var parameters = new MaskChangedParameters(idFilter, imageMask);
			_eventAggregator.GetEvent<FilterMaskChanged>().Publish(parameters);
		}

        public void RaiseLayerMaskChanged(uint idLayer, BitmapSource imageMask)
        {
            // Uses the same parameter type as RaiseFilterMaskChanged. Here the id is a layer id,
            // and the LayerMaskChanged event type is what tells subscribers which.
            var parameters = new MaskChangedParameters(idLayer, imageMask);
            _eventAggregator.GetEvent<LayerMaskChanged>().Publish(parameters);
        }

        public void RaiseLayerPreviewImageChanged(uint uid)
		{
			_eventAggregator.GetEvent<LayerPreviewImageChanged>().Publish(uid);
		}

		public void RaiseFilterChanged(ILayer layer, IFilterDTO filter)
		{
			var parameters = new FilterChangedParameters(layer, filter);
			_eventAggregator.GetEvent<FilterChanged>().Publish(parameters);
		}

		public void RaiseFiltersAmountChanged(ILayer layer, double amount)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			// The null check comes after the loading check, so a null layer never reaches
			// FiltersAmountChangedParameters; RaiseLayerOpacityChanged follows the same order.
			if (layer == null)
			{
				return;
			}

			var parameters = new FiltersAmountChangedParameters(layer, amount);
			_eventAggregator.GetEvent<FiltersAmountChanged>().Publish(parameters);
		}

		public void RaiseLayerOpacityChanged(ILayer layer, double opacite)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			if (layer == null)
			{
				return;
			}

			var parameters = new LayerOpacityChangedParameters(layer, opacite);
			_eventAggregator.GetEvent<LayerOpacityChanged>().Publish(parameters);
		}

		public void RaiseFiltersInLayerChanged(ILayer layer)
		{
			// Checks only the history flag, not the loading flag, so this still publishes during
			// document load.
			if (!_isHistoryStepChanging)
			{
				_eventAggregator.GetEvent<FiltersInLayerChanged>().Publish(layer);
			}
		}

		public void RaiseFilterUpdated(uint layerID, IFilterDTO updatedFilter)
		{
			FilterUpdatedParameters paramters = new FilterUpdatedParameters(layerID, updatedFilter);
			_eventAggregator.GetEvent<FilterUpdated>().Publish(paramters);
		}

		/// <summary>
		/// When updatedEffect is left null, subscribers get only the layer and filter ids.
		/// </summary>
		public void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO updatedEffect = null)
		{
			var parameters = new EffectUpdatedParameters(layerID, filterID, updatedEffect);
			_eventAggregator.GetEvent<EffectUpdated>().Publish(parameters);
		}

		public void RaiseDocumentContentChanged()
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			_eventAggregator.GetEvent<DocumentContentChangedEvent>().Publish();
		}

		public void RaiseLayerRemoved(uint removedLayerID)
		{
			_eventAggregator.GetEvent<LayerRemoved>().Publish(removedLayerID);
		}

		public void RaiseLayerBlendModeChanged(ILayer layer, BlendModeEnum blendMode)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			LayerBlendModeChangedParameters parameters = new LayerBlendModeChangedParameters(layer, blendMode);
			_eventAggregator.GetEvent<LayerBlendModeChanged>().Publish(parameters);
		}

		public void RaiseLayerMoved(uint layerID, uint movedOverLayerID)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			LayerMovedParameters parameters = new LayerMovedParameters(layerID, movedOverLayerID);
			_eventAggregator.GetEvent<LayerMoved>().Publish(parameters);
		}

		public void RaiseLayerEnabledChanged(ILayer layer)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			_eventAggregator.GetEvent<LayerEnabledChanged>().Publish(layer);
		}

		public void RaiseFilterRemoved(uint layerID, uint removedFilterID)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			FilterRemovedParameters parameters = new FilterRemovedParameters(layerID, removedFilterID);
			_eventAggregator.GetEvent<FilterRemoved>().Publish(parameters);
		}

		public void RaiseFilterMoved(uint layerID, uint filterID, uint movedOverFilterID)
		{
			if (!IsRaiseEvent())
			{
				return;
			}

			FilterMovedParameters parameters = new FilterMovedParameters(layerID, filterID, movedOverFilterID);
			_eventAggregator.GetEvent<FilterMoved>().Publish(parameters);
		}

		public void RaiseReinitBrush(uint filterId)
		{
			_eventAggregator.GetEvent<ReinitBrush>().Publish(filterId);
		}

		public void UpdatePresetsPreview()
		{
			_eventAggregator.GetEvent<PresetsPreviewUpdated>().Publish();
		}

		public void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo)
		{
			_eventAggregator.GetEvent<Infrastructure.Events.FlipRotateEvents.FlipRotateChanged>().Publish(flipRotateInfo);
		}

		public void DevelopParametersChanged(double value, DevelopParametersEnum type)
		{
			this._eventAggregator.GetEvent<DevelopParametersChanged>().Publish(new DevelopParametersChangedParameters(value, type));
		}

		public void RaiseCurrentDocumentChanged(IImageDocument imageDocument)
		{
			// Publishes NewDocumentCreated, the only event here whose payload is an
			// IImageDocument.
			_eventAggregator.GetEvent<NewDocumentCreated>().Publish(imageDocument);
		}

		public void RaiseLayerNameChanged(uint layerID, string name)
		{
			LayerNameChangedParameters parameters = new LayerNameChangedParameters(layerID, name);
			_eventAggregator.GetEvent<LayerNameChanged>().Publish(parameters);
		}

		public void RaiseShowProgress(string message)
		{
			// The text is translated here, so callers pass it untranslated.
			_eventAggregator.GetEvent<ShowProgress>()
				.Publish(new ProgressInfo(TranslatorExtension.Translate(message), false));
		}
		public void RaiseHideProgress()
		{
			_eventAggregator.GetEvent<HideProgress>().Publish();
		}
		#endregion

		#region Private

		private void Init()
		{
			_isHistoryStepChanging = false;
		}

		private bool IsRaiseEvent()
		{
			// True unless a document load is in progress.
			return !_isDocumentLoading;
		}


		#endregion
	}
}
