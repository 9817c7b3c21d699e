/*
 * Turns ShowProgress and HideProgress messages from the shared Prism event aggregator into plain
 * .NET events for one view model. It also publishes BlockUI and UnblockUI, which a separate UI
 * blocker listens for. Only the first show after a hidden state raises visibility and blocks the
 * UI, while every show forwards its progress. Hide clears the flag and raises both every time.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.ProgressIndicator.Models
{
    class ProgressIndicatorModel
    {
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Guards against repeats: three ShowProgress calls then one HideProgress give one
        /// IsVisibleChanged(true), one BlockUI, three ProgressChanged, then IsVisibleChanged(false)
        /// and UnblockUI.
        /// </summary>
        private bool _progressVisible;

        #region Public events
        /// <summary>
        /// IsVisible changed - delegate 
        /// </summary>
        public event Action<bool> IsVisibleChanged;

        /// <summary>
        /// Progress changed - delegate 
        /// </summary>
        public event Action<ProgressInfo> ProgressChanged;

        #endregion


        public ProgressIndicatorModel()
        {
            // UIBlockerModel takes the aggregator from the same container, which is how the
            // BlockUI published here reaches it.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void RequestCancelOperation()
        {
        }


        private void Init()
        {
            // Handlers are marshalled to the UI thread so bound properties change there; false
            // keeps the subscription weak, alive only while something holds this model.
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress, ThreadOption.UIThread, false);
        }

        private void OnShowProgress(ProgressInfo progressInfo)
        {
            // A null payload is dropped entirely, so it cannot make the indicator appear.
            if (progressInfo == null)
            {
                return;
            }

            if (!_progressVisible)
            {
                _progressVisible = true;
                RaiseIsVisibleChanged(_progressVisible);
                RaiseBlockUnblockUI(_progressVisible);
            }

            RaiseProgressChanged(progressInfo);
        }

        private void OnHideProgress()
        {
            // No check of the flag here.
            _progressVisible = false;
            RaiseIsVisibleChanged(_progressVisible);
            RaiseBlockUnblockUI(_progressVisible);
        }

        private void RaiseIsVisibleChanged(bool isVisible)
        {
            IsVisibleChanged?.Invoke(isVisible);
        }

        private void RaiseProgressChanged(ProgressInfo progressInfo)
        {
            ProgressChanged?.Invoke(progressInfo);
        }

        private void RaiseBlockUnblockUI(bool doBlock)
        {
            if (doBlock)
            {
                //Call model block UI
                _eventAggregator.GetEvent<BlockUI>().Publish();
            }
            else
            {
                //Call model unblock UI
                _eventAggregator.GetEvent<UnblockUI>().Publish();
            }

        }
    }
}
