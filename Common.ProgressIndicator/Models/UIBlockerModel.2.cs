/*
 * Mirrors BlockUI and UnblockUI events from the shared event aggregator into a stored enabled
 * flag, and passes each change on through UIEnabledChanged. Subscription runs in the constructor,
 * so listeners attached afterward see only later changes.
 */
using System;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.ProgressIndicator.Models
{
	internal class UIBlockerModel
	{
		#region Fields

		protected readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Defaults to false; every event overwrites it and raises UIEnabledChanged, even when the
		/// value is unchanged.
		/// </summary>
		private bool _uiEnabled;

		#endregion // Fields

		#region Events

		public event Action<bool> UIEnabledChanged;

		#endregion // Events

		#region Constructors

		public UIBlockerModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			// Init.
			Init();
		}

		#endregion // Constructors

		#region Invocation

		/// <summary>
		/// Initializes events subscription.
		/// </summary>
		private void Init()
		{
			#region Event Aggregator Event Subscription

			// UIThread delivery lets UIEnabledChanged subscribers update UI elements directly.
			_eventAggregator.GetEvent<BlockUI>().Subscribe(OnBlockUI, ThreadOption.UIThread);
			_eventAggregator.GetEvent<UnblockUI>().Subscribe(OnUnblockUI, ThreadOption.UIThread);

			#endregion // Event Aggregator Event Subscription
		}

		#endregion // Invocation

		#region Event Aggregator Event Handlers

		/// <summary>
		/// Blocks UI.
		/// </summary>
		private void OnBlockUI()
		{
			_uiEnabled = false;

			RaiseUIEnabledChanged(_uiEnabled);
		}

		/// <summary>
		/// Unblocks UI.
		/// </summary>
		private void OnUnblockUI()
		{
			_uiEnabled = true;

			RaiseUIEnabledChanged(_uiEnabled);
		}

		#endregion // Event Aggregator Event Handlers

		#region Event Wrappers

		private void RaiseUIEnabledChanged(bool uiEnabled)
		{
			// Skipped when no listener is attached.
			UIEnabledChanged?.Invoke(uiEnabled);
		}

		#endregion // Event Wrappers
	}
}
