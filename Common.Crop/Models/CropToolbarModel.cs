/*
 * Bridges the crop toolbar and the rest of the app through a shared Prism event aggregator.
 * Toolbar actions call the public methods, each of which publishes one event with its payload. The
 * constructor subscribes to the matching "changed" events, and each handler forwards its payload
 * to a public Action field that the toolbar side assigns. Subscriptions start during construction,
 * so events raised before the Action fields are set are dropped by the null checks.
 */
using System;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Logics;
using Common.MVVM.Extensions;
using Prism.Events;

namespace Common.Crop.Models
{
    public class CropToolbarModel
    {
        #region Properties

        /// <summary>
        /// Taken from a shared container rather than passed in, so every instance publishes and
        /// listens on the same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        #endregion

        /// <summary>
        /// Public delegate fields, not events: callers can assign or combine handlers, and an
        /// unassigned field means the notification is ignored.
        /// </summary>
        public Action<int> CropWidthChanged;
        public Action<int> CropHeightChanged;
        public Action<CropMode> CropModeChanged;
        public Action<bool> CropEnabledChanged;
        public Action<double> AngleChanged;
        public Action PopupClosed;
        public Action<bool> CropIsGoldenRatioChanged;

        #region Construct an destructors
        public CropToolbarModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Methods

        public void Crop()
        {
            // Confirming and cancelling share one event, and subscribers tell them apart by the
            // payload: true here and false in CropCancel.
            _eventAggregator.GetEvent<CropExecuteEvent>().Publish(true);
        }

        public void CropCancel()
        {
            _eventAggregator.GetEvent<CropExecuteEvent>().Publish(false);
        }

        public void CropReset()
        {
            // The false payload is the only value this class sends on the reset event.
            _eventAggregator.GetEvent<CropResetEvent>().Publish(false);
        }

        public void CropModeChanging(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangingEvent>().Publish(cropMode);
        }

        public void AngleChanging(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Publish(angle);
        }

        public void IsAngleChanging(bool isAngleChanging)
        {
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Publish(isAngleChanging);
        }
        public void CropWidthChanging(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Publish(width);
        }

        public void CropHeightChanging(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Publish(isGoldenRatio);
        }

        public void ClosePopup()
        {
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }


        #endregion

        #region Private Methods

        private void Init()
        {
            // keepSubscriberReferenceAlive is false, so Prism holds only a weak reference to this
            // model; the caller must keep it alive or the handlers stop firing once it is
            // collected. ThreadOption.UIThread marshals every callback onto the UI thread, so the
            // Action fields may touch controls.
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Subscribe(OnCropAngleChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropModeChangedEvent>().Subscribe(OnCropModeChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Subscribe(OnCropWidthChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Subscribe(OnCropHeightChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Subscribe(OnCropIsGoldenRatioChangedEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// A null control is treated as the popup closing, and any non-null control is ignored
        /// here.
        /// </summary>
        private void OnPopupEnableChangedEvent(EffectPopupControl control)
        {
            if (control == null)
            {
                RaisePopupClosed();
            }
        }

        #endregion

        #region Event Handlers

        private void OnCropModeChangedEvent(CropMode cropMode)
        {
            CropModeChanged?.Invoke(cropMode);
        }

        private void OnCropAngleChangedEvent(double angle)
        {
            AngleChanged?.Invoke(angle);
        }

        private void OnCropHeightChangedEvent(int height)
        {
            CropHeightChanged?.Invoke(height);
        }

        private void OnCropWidthChangedEvent(int width)
        {
            CropWidthChanged?.Invoke(width);
        }
        #endregion

        #region Helper



        private void RaiseCropEnabledChanged(bool isEnable)
        {
            CropEnabledChanged?.Invoke(isEnable);
        }
        private void RaisePopupClosed()
        {
            PopupClosed?.Invoke();
        }

        private void OnCropIsGoldenRatioChangedEvent(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanged?.Invoke(isGoldenRatio);
        }
        #endregion
    }
}
