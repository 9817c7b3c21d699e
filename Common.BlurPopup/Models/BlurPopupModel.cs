/*
 * Relays two Prism events from the shared aggregator to callbacks set by the owner. A popup-enable
 * change hands its control to ShowPopup, and an action-selected event fires ActionSelected. Both
 * subscriptions are made during construction and delivered on the UI thread.
 */
using System;
using System.Windows.Controls;
using Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Logics;
using Common.MVVM.Extensions;
using Prism.Events;

namespace Common.BlurPopup.Models
{
    public class BlurPopupModel
    {
        /// <summary>
        /// Both delegates are optional public fields, and unset ones are skipped by the
        /// null-conditional calls.
        /// </summary>
        public Action<UserControl> ShowPopup;
        public Action ActionSelected;

        protected readonly IEventAggregator _eventAggregator;

        public BlurPopupModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void ClosedPopupEvent()
        {
            // Publishing null comes back through this object's own subscription, so ShowPopup
            // receives null.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Publish((EffectPopupControl)null);
        }

        private void Init()
        {
            // Passing false keeps only a weak reference to this subscriber.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Subscribe(OnActionSelectedEvent, ThreadOption.UIThread, false);
        }

        private void OnPopupEnableChangedEvent(UserControl control)
        {
            RaiseUIEnabledChanged(control);
        }

        private void RaiseUIEnabledChanged(UserControl control)
        {
            ShowPopup?.Invoke(control);
        }

        private void OnActionSelectedEvent(bool isActionSelected)
        {
            ActionSelected?.Invoke();
        }
    }
}
