/*
 * Listens on the shared Prism event aggregator and turns document, layer, filter-group,
 * history-step and navigation events into two callbacks for an extra filter panel: one asking it
 * to close and one telling whether it may be enabled. All subscriptions are made once from the
 * constructor and delivered on the UI thread. The false argument turns off
 * keepSubscriberReferenceAlive, so the aggregator holds these handlers weakly and does not keep
 * this object alive.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Aurora.Filters.Models
{
	public class ExtraFilterModel
	{
		private readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Invoked with no arguments whenever a subscribed event means the panel should close.
		/// </summary>
		public Action ExtraFilterClose;
		public Action<bool> ExtraFilterIsEnabledCahnged;

		public bool IsFilterSelectionEnabled { get; set; }

		public ExtraFilterModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			Init();
		}

		private void Init()
		{
			_eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<FiltersGroupChanged>().Subscribe(OnFiltersGroupChanged, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<UserChangedStep>().Subscribe(OnUserChangedStep, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);  
		}

		/// <summary>
		/// The document, layer, filter-group and step handlers all close the panel and ignore their
		/// payload.
		/// </summary>
		private void OnNewDocumentCreated(IImageDocument document)
		{
			RaiseExtraFilterClose();
		}

		private void OnUserChangedStep()
		{
			RaiseExtraFilterClose();
		}

		private void OnFiltersGroupChanged(FiltersGroupChangedParameters param)
		{
			RaiseExtraFilterClose();
		}

		private void OnCurrentLayerChanged(ILayer layer)
		{
			RaiseExtraFilterClose();
		}

		/// <summary>
		/// Any screen other than FiltersGraph or the editing module (Workspace) closes the panel
		/// first; the enabled flag is raised on every navigation.
		/// </summary>
		private void OnNavigationToModule(NavigationToViewEnum mode)
		{
			// Example: navigating to Workspace reports true with no close. Navigating to any other
			// screen closes the panel first and then reports false.
			var isFilter = mode == NavigationToViewEnum.FiltersGraph || mode == NavigationToViewEnum.Workspace;
			if (!isFilter)
			{
				RaiseExtraFilterClose();
			}
			RaiseExtraFilterIsEnabledCahnged(isFilter);
		}

		private void RaiseExtraFilterClose()
		{
			ExtraFilterClose?.Invoke();
		}

		private void RaiseExtraFilterIsEnabledCahnged(bool isEanbled)
		{
			ExtraFilterIsEnabledCahnged?.Invoke(isEanbled);
		}
	}
}
